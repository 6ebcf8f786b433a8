namespace SafeQUIClient.Resources
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SafeQUIClient.Resources.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string BlackWhite
        {
            get { return ResourceManager.GetString("BlackWhite", resourceCulture); }
        }

        internal static string CalculatedCost
        {
            get { return ResourceManager.GetString("CalculatedCost", resourceCulture); }
        }

        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        internal static string ChooseFaxNumber
        {
            get { return ResourceManager.GetString("ChooseFaxNumber", resourceCulture); }
        }

        internal static string ChooseProject
        {
            get { return ResourceManager.GetString("ChooseProject", resourceCulture); }
        }

        internal static string Code
        {
            get { return ResourceManager.GetString("Code", resourceCulture); }
        }

        internal static string Color
        {
            get { return ResourceManager.GetString("Color", resourceCulture); }
        }

        internal static string ColorPagesInfo
        {
            get { return ResourceManager.GetString("ColorPagesInfo", resourceCulture); }
        }

        internal static string EmptyField
        {
            get { return ResourceManager.GetString("EmptyField", resourceCulture); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error", resourceCulture); }
        }

        internal static string EstCostNotice1
        {
            get { return ResourceManager.GetString("EstCostNotice1", resourceCulture); }
        }

        internal static string EstCostNotice2
        {
            get { return ResourceManager.GetString("EstCostNotice2", resourceCulture); }
        }

        internal static string Job
        {
            get { return ResourceManager.GetString("Job", resourceCulture); }
        }

        internal static string JobInfo
        {
            get { return ResourceManager.GetString("JobInfo", resourceCulture); }
        }

        internal static string MonoPagesInfo
        {
            get { return ResourceManager.GetString("MonoPagesInfo", resourceCulture); }
        }

        internal static string NavigationError
        {
            get { return ResourceManager.GetString("NavigationError", resourceCulture); }
        }

        internal static string NoProjectSelected
        {
            get { return ResourceManager.GetString("NoProjectSelected", resourceCulture); }
        }

        internal static string NoProjectString
        {
            get { return ResourceManager.GetString("NoProjectString", resourceCulture); }
        }

        internal static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        internal static string Password
        {
            get { return ResourceManager.GetString("Password", resourceCulture); }
        }

        internal static string PlaceCard
        {
            get { return ResourceManager.GetString("PlaceCard", resourceCulture); }
        }

        internal static string PrintBW
        {
            get { return ResourceManager.GetString("PrintBW", resourceCulture); }
        }

        internal static string PrintColor
        {
            get { return ResourceManager.GetString("PrintColor", resourceCulture); }
        }

        internal static string Printer
        {
            get { return ResourceManager.GetString("Printer", resourceCulture); }
        }

        internal static string SafeClientString
        {
            get { return ResourceManager.GetString("SafeClientString", resourceCulture); }
        }

        internal static string SafeQFaxString
        {
            get { return ResourceManager.GetString("SafeQFaxString", resourceCulture); }
        }

        internal static string SafeQLogin
        {
            get { return ResourceManager.GetString("SafeQLogin", resourceCulture); }
        }

        internal static string SafeQPriceEstimation
        {
            get { return ResourceManager.GetString("SafeQPriceEstimation", resourceCulture); }
        }

        internal static string SafeQProject
        {
            get { return ResourceManager.GetString("SafeQProject", resourceCulture); }
        }

        internal static string TimeoutHeader
        {
            get { return ResourceManager.GetString("TimeoutHeader", resourceCulture); }
        }

        internal static string TimeoutMessage
        {
            get { return ResourceManager.GetString("TimeoutMessage", resourceCulture); }
        }

        internal static string User
        {
            get { return ResourceManager.GetString("User", resourceCulture); }
        }

        internal static string TorleTec
        {
            get { return ResourceManager.GetString("TorleTec", resourceCulture); }
        }

        internal static string TorleTecSafeQ
        {
            get { return ResourceManager.GetString("TorleTecSafeQ", resourceCulture); }
        }
    }
}
