/*
 * Ties an access rule to the PipeRights enumeration. The two short constructors take an identity
 * or an account name, set no inheritance, and pass the rights through AccessMaskFromRights. The
 * full constructor takes a raw mask and is what NamedPipeSecurity.AccessRuleFactory uses.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SafeQUIClient.NamedPipes.Security
{
	public class PipeAccessRule : AccessRule
	{
		public PipeAccessRule(IdentityReference identity, PipeRights pipeRights, AccessControlType type)
			: this(identity, AccessMaskFromRights(pipeRights, type), false, InheritanceFlags.None, PropagationFlags.None, type)
		{

		}

		public PipeAccessRule(string identity, PipeRights pipeRights, AccessControlType type)
			: this(new NTAccount(identity), AccessMaskFromRights(pipeRights, type), false, InheritanceFlags.None, PropagationFlags.None, type)
		{

		}

		public PipeAccessRule(
			IdentityReference identityReference, 
			int accessMask, 
			bool isInherited, 
			InheritanceFlags inheritanceFlags, 
			PropagationFlags propagationFlags, 
			AccessControlType type) 
			: base(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, type)
		{
		}

		/// <summary>
		/// Casts the raw mask back; allow rules built by the short constructors therefore report
		/// Synchronize as well.
		/// </summary>
		public PipeRights PipeAccessRights
		{
			get
			{
				return (PipeRights) base.AccessMask;
			}
		}

		
		/// <summary>
		/// Rejects values below zero or numerically above FullControl. Allow always adds
		/// Synchronize, for example ReadData becomes ReadData | Synchronize. Deny strips
		/// Synchronize unless the rights equal FullControl or the listed full set, which stay
		/// unchanged.
		/// </summary>
		internal static int AccessMaskFromRights(PipeRights pipeRights, AccessControlType controlType)
		{
			if ((pipeRights < 0) || (pipeRights > PipeRights.FullControl))
			{
				throw new ArgumentOutOfRangeException("pipeRights");
			}
			if (controlType == AccessControlType.Allow)
			{
				pipeRights |= PipeRights.Synchronize;
			}
			else if ((controlType == AccessControlType.Deny) && 
				(((pipeRights != PipeRights.FullControl) && (pipeRights != (PipeRights.ReadData | PipeRights.WriteData | PipeRights.AppendData |	PipeRights.ReadExtendedAttributes | PipeRights.WriteExtendedAttributes | PipeRights.ExecuteFile | PipeRights.ReadAttributes | PipeRights.WriteAttributes | PipeRights.Delete | PipeRights.ReadPermissions | PipeRights.ChangePermissions | PipeRights.TakeOwnership | PipeRights.Synchronize)))))
			{
				pipeRights &= ~PipeRights.Synchronize;
			}
			return (int) pipeRights;
		}
	}
}
