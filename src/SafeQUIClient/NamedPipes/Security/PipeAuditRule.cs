/*
 * Ties an audit rule to PipeRights. The public constructors take an identity or an account name,
 * default inheritance and propagation to None, and validate the rights before use. Unlike access
 * rules, the mask is used unchanged, with no Synchronize adjustment. The internal constructor
 * takes a raw mask and serves NamedPipeSecurity.AuditRuleFactory.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SafeQUIClient.NamedPipes.Security
{
	public class PipeAuditRule : AuditRule
	{
		public PipeAuditRule(IdentityReference identity, PipeRights pipeRights, AuditFlags flags) 
			: this(identity, pipeRights, InheritanceFlags.None, PropagationFlags.None, flags)
		{
		}

		public PipeAuditRule(IdentityReference identity, PipeRights pipeRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags) 
			: this(identity, AccessMaskFromRights(pipeRights), false, inheritanceFlags, propagationFlags, flags)
		{		
		}

		/// <summary>
		/// Only checks the range, below zero or above FullControl throws, and returns the rights as
		/// the mask unchanged.
		/// </summary>
		private static int AccessMaskFromRights(PipeRights pipeRights)
		{
			if ((pipeRights < 0) || (pipeRights > PipeRights.FullControl))
			{
				throw new ArgumentOutOfRangeException("pipeRights");
			}
			return (int)pipeRights;
		}

		public PipeAuditRule(string identity, PipeRights pipeRights, AuditFlags flags) 
			: this(new NTAccount(identity), pipeRights, InheritanceFlags.None, PropagationFlags.None, flags)
		{		
		}

		public PipeAuditRule(string identity, PipeRights pipeRights, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags) 
			: this(new NTAccount(identity), AccessMaskFromRights(pipeRights), false, inheritanceFlags, propagationFlags, flags)
		{		
		}

		internal PipeAuditRule(IdentityReference identity, int accessMask, bool isInherited, InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags) 
			: base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, flags)
		{
		}
	}
}
