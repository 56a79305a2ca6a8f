/*
 * A single command attached to a business rule, given to the scripting layer through
 * ICommandDefinition. Its values are read and written through DomainBase's Get and Set. The owning
 * rule is held only as BizRuleId and is looked up through the current repository provider each
 * time BizRule is read. IsActive checks the current local time against the optional ActiveFrom and
 * ActiveThru bounds. The interface methods forward to the matching properties, so scripting sees
 * the same values as the rest of the model.
 */
using System;
using Aim;
using Aim.Scripting;

namespace BizRules.DataModels {
    [Serializable]
    [Label( "Biz Rule Command" )]
    public class BizRuleCmdDataModel : DomainBase, ICommandDefinition {

        #region member fields...
        private string m_CommandName;
        private string m_Function;
        /// <summary>
        /// New commands default to the Any execution context unless set otherwise.
        /// </summary>
        private ExecutionContext m_Context = ExecutionContext.Any;
        private string m_BizRuleId;
        private DateTime? m_ActiveFrom;
        private DateTime? m_ActiveThru;
        private int m_Sequence;
        #endregion

        #region con/destructors...
        /// <summary>
        /// Obsolete here only gives callers a compiler warning pointing them at the factory or
        /// repository. The constructor still works and leaves every field at its initializer.
        /// </summary>
        [Obsolete( Constants.UseFactoryOrRepository )]
        public BizRuleCmdDataModel() {
        }
        #endregion

        #region properties...
        public string CommandName {
            get {
                return Get( m_CommandName, null );
            }
            set {
                Set( ref m_CommandName, value, "CommandName" );
            }
        }

        public string Function {
            get {
                return Get( m_Function, null );
            }
            set {
                Set( ref m_Function, value, "Function" );
            }
        }

        public ExecutionContext Context {
            get {
                return Get( m_Context, null );
            }
            set {
                Set( ref m_Context, value, "Context" );
            }
        }

        public string BizRuleId {
            get {
                return Get( m_BizRuleId, null );
            }
            set {
                Set( ref m_BizRuleId, value, "BizRuleId" );
            }
        }

        /// <summary>
        /// Looked up by BizRuleId on every read and not cached on this object, so a changed
        /// BizRuleId takes effect at the next read.
        /// </summary>
        public BizRuleDataModel BizRule {
            get {
                return RepositoryProvider.Current.GetRepository<BizRuleDataModel>().Find( BizRuleId );
            }
        }

        public DateTime? ActiveFrom {
            get {
                return Get( m_ActiveFrom, null );
            }
            set {
                Set( ref m_ActiveFrom, value, "ActiveFrom" );
            }
        }

        public DateTime? ActiveThru {
            get {
                return Get( m_ActiveThru, null );
            }
            set {
                Set( ref m_ActiveThru, value, "ActiveThru" );
            }
        }

        /// <summary>
        /// A missing bound leaves that end open. The start is exclusive and the end inclusive: with
        /// ActiveFrom 9:00 and ActiveThru 17:00, a read at exactly 9:00 gives false and one at
        /// exactly 17:00 gives true. With neither bound set, the command is always active.
        /// </summary>
        public bool IsActive {
            get {
                DateTime    now = DateTime.Now;

                if ( ActiveFrom.HasValue && ActiveThru.HasValue )
                    return (ActiveFrom.Value < now) && (now <= ActiveThru.Value);
                else if ( ActiveFrom.HasValue )
                    return (ActiveFrom.Value < now);
                else if ( ActiveThru.HasValue )
                    return (now <= ActiveThru.Value);
                else
                    return true;
            }
        }

        public int Sequence {
            get {
                return Get( m_Sequence, null );
            }
            set {
                Set( ref m_Sequence, value, "Sequence" );
            }
        }
        #endregion

        #region ICommandDefinition members...
        String ICommandDefinition.GetCommandName() {
            return CommandName;
        }

        ExecutionContext ICommandDefinition.GetExecutionContext() {
            return Context;
        }

        String ICommandDefinition.GetFunction() {
            return Function;
        }
        
        Boolean ICommandDefinition.IsActive() {
            return IsActive;
        }
        #endregion
    }
}
