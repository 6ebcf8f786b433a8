/*
 * Gives a pipe handle's Windows security descriptor a pipe-specific face on top of
 * NativeObjectSecurity, using the file-object resource type. The rule factories and type
 * properties make every rule read from a descriptor come back as a PipeAccessRule or
 * PipeAuditRule. The typed Add, Set and Remove methods accept only those rule types.
 * NamedPipeServerStream reads a descriptor with the handle constructor and writes one back through
 * Persist. Persist writes only the sections changed since the last write, then clears the change
 * flags.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace SafeQUIClient.NamedPipes.Security
{
	public class NamedPipeSecurity : NativeObjectSecurity
	{
		/// <summary>
		/// Loads the sections named by sections from the live handle; GetAccessControl passes
		/// AccessControlSections.All.
		/// </summary>
		public NamedPipeSecurity(SafeHandle handle, AccessControlSections sections)
			: base(false,ResourceType.FileObject,handle,sections)
		{

		}

		/// <summary>
		/// Starts with an empty descriptor, to collect rules before they are handed to
		/// SetAccessControl.
		/// </summary>
		public NamedPipeSecurity()
			: base(false,ResourceType.FileObject)
		{

		}

		public override Type AccessRightType
		{
			get
			{
				return typeof(PipeAccessRule);
			}
		}

		/// <summary>
		/// The base class calls this while reading a descriptor, so GetAccessRules yields
		/// PipeAccessRule objects, which the casts in RemoveAccessRule and RemoveAccessRuleSpecific
		/// rely on.
		/// </summary>
		public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
		{
			return new PipeAccessRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, type);
		}

		public override Type AccessRuleType
		{
			get
			{
				return typeof(PipeAccessRule);
			}
		}

		public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
		{
			return new PipeAuditRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, flags);
		}

		public override Type AuditRuleType
		{
			get
			{
				return typeof(PipeAuditRule);
			}
		}

		/// <summary>
		/// Builds the mask from the four modified flags, for example access rules and owner changed
		/// gives Access | Owner, and nothing changed gives None.
		/// </summary>
		internal AccessControlSections GetAccessControlSectionsFromChanges()
		{
			AccessControlSections persistRules = AccessControlSections.None;
			if (this.AccessRulesModified)
			{
				persistRules = AccessControlSections.Access;
			}
			if (this.AuditRulesModified)
			{
				persistRules |= AccessControlSections.Audit;
			}
			if (this.OwnerModified)
			{
				persistRules |= AccessControlSections.Owner;
			}
			if (this.GroupModified)
			{
				persistRules |= AccessControlSections.Group;
			}
			return persistRules;
		}

		/// <summary>
		/// Holds the write lock across both computing the sections and writing them, so no rule
		/// change can slip in between.
		/// </summary>
		internal void Persist(SafeFileHandle handle)
		{
			WriteLock();
			try
			{
				AccessControlSections includeSections = this.GetAccessControlSectionsFromChanges();
				this.Persist(handle, includeSections);
				// The flags are cleared only after the write returns; if Persist throws they stay
				// set and a later call writes the same sections again.
				this.OwnerModified = this.GroupModified = this.AuditRulesModified = this.AccessRulesModified = false;
			}
			finally
			{
				WriteUnlock();
			}
		}

		public void AddAccessRule(PipeAccessRule rule)
		{
			base.AddAccessRule(rule);
		}

		public void SetAccessRule(PipeAccessRule rule)
		{
			base.SetAccessRule(rule);
		}

		public void ResetAccessRule(PipeAccessRule rule)
		{
			base.ResetAccessRule(rule);
		}

		/// <summary>
		/// Looks for a rule with equal rights, identity and control type; if one exists the given
		/// rule is removed as it is, otherwise the deny-style mask is removed instead.
		/// </summary>
		public bool RemoveAccessRule(PipeAccessRule rule)
		{
			if (null == rule)
				throw new ArgumentNullException("rule");	
			
			// Includes explicit and inherited rules, translated to the identity's own type so the
			// identity comparison matches like with like.
			AuthorizationRuleCollection rules = this.GetAccessRules(true,true,rule.IdentityReference.GetType());
			for (int i=0; i<rules.Count; i++)
			{
				PipeAccessRule pRule = rules[i] as PipeAccessRule;
				if (pRule != null)
				{
					if ((pRule.PipeAccessRights == rule.PipeAccessRights) 
						&& (pRule.IdentityReference == rule.IdentityReference) 
						&& (pRule.AccessControlType == rule.AccessControlType))
					{
						return base.RemoveAccessRule(rule);
					}
				}
			}

			// AccessMaskFromRights with Deny drops Synchronize unless the rights are the full set,
			// so an allow rule built with ReadData (stored as ReadData | Synchronize) is retried
			// as plain ReadData.
			PipeAccessRule denyRule = new PipeAccessRule(
				rule.IdentityReference,
				PipeAccessRule.AccessMaskFromRights(rule.PipeAccessRights, AccessControlType.Deny),
				rule.IsInherited,
				rule.InheritanceFlags,
				rule.PropagationFlags,
				rule.AccessControlType);

			return base.RemoveAccessRule(denyRule);
		}

		public void RemoveAccessRuleAll(PipeAccessRule rule)
		{
			base.RemoveAccessRuleAll(rule);
		}

		/// <summary>
		/// Follows the same search and fallback as RemoveAccessRule, but reports no result.
		/// </summary>
		public void RemoveAccessRuleSpecific(PipeAccessRule rule)
		{
			if (null == rule)
				throw new ArgumentNullException("rule");	
  
			AuthorizationRuleCollection rules = this.GetAccessRules(true,true,rule.IdentityReference.GetType());
			for (int i=0; i<rules.Count; i++)
			{
				PipeAccessRule pRule = rules[i] as PipeAccessRule;
				if (pRule != null)
				{
					if ((pRule.PipeAccessRights == rule.PipeAccessRights) 
						&& (pRule.IdentityReference == rule.IdentityReference) 
						&& (pRule.AccessControlType == rule.AccessControlType))
					{
						base.RemoveAccessRuleSpecific(rule);
						return;
					}
				}
			}

			PipeAccessRule denyRule = new PipeAccessRule(
				rule.IdentityReference,
				PipeAccessRule.AccessMaskFromRights(rule.PipeAccessRights, AccessControlType.Deny),
				rule.IsInherited,
				rule.InheritanceFlags,
				rule.PropagationFlags,
				rule.AccessControlType);

			base.RemoveAccessRuleSpecific(denyRule);
		}

		public void AddAuditRule(PipeAuditRule rule)
		{
			base.AddAuditRule(rule);
		}

		public void SetAuditRule(PipeAuditRule rule)
		{
			base.SetAuditRule(rule);
		}

		public bool RemoveAuditRule(PipeAuditRule rule)
		{
			return base.RemoveAuditRule(rule);
		}

		public void RemoveAuditRuleAll(PipeAuditRule rule)
		{
			base.RemoveAuditRuleAll(rule);
		}

		public void RemoveAuditRuleSpecific(PipeAuditRule rule)
		{
			base.RemoveAuditRuleSpecific(rule);
		}

	} 
}
