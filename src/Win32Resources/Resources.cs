/*
 * Reads Win32 string-table entries from the executing assembly's own file. The constructor maps
 * that file as a data file with LoadLibraryEx and keeps the handle. GetString passes that handle
 * to LoadString on each lookup.
 */
using System;

namespace Win32Resources
{
    public class Resources
    {
        const uint LOAD_LIBRARY_AS_DATAFILE = 0x0002;
        const uint DONT_RESOLVE_DLL_REFERENCES = 0x0001;
        const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;
        const uint LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010;
        IntPtr hLibrary = IntPtr.Zero;

        public Resources()
        {
            hLibrary = LoadLibraryEx(System.Reflection.Assembly.GetExecutingAssembly().Location, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, uint uID, System.Text.StringBuilder lpBuffer, int nBufferMax);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);

        public string GetString(uint stringId)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
            // LoadString's return value is not checked. The 1024 limit includes the terminating
            // null, so a longer string comes back cut to 1023 characters.
            LoadString(hLibrary, (uint)stringId, sb, 1024);
            return sb.ToString();
        }
    }
}
