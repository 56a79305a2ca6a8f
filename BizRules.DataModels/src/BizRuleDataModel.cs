/*
 * A business rule stored as data: a named script module with an optional activity window, a run
 * order, a type key and an owned list of commands, handed to the scripting layer as an
 * IScriptDefinition. FindByModuleName finds a rule by its Name among all stored rules. Refresh
 * asks the current ScriptFactory to invalidate this rule. The interface methods pass the
 * properties straight through. GetCommands returns the Commands collection itself, whose items
 * serve as ICommandDefinition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Aim;
using Aim.Scripting;

namespace BizRules.DataModels {

    [Serializable]
    [Label( "Biz Rule" )]
    public class BizRuleDataModel : DomainBase, IScriptDefinition {

        #region member fields...
        private string m_Name;
        private string m_Scripts;
        private string m_Description;
        private DateTime? m_ActiveFrom;
        private DateTime? m_ActiveThru;
        private int m_RunSequence;
        private string m_TypeKey;
        private bool m_CatchErrors = true;
        /// <summary>
        /// The child list is made by the current ChildCollectionFactory when the object is
        /// constructed, so that factory has to be available before any rule is created.
        /// </summary>
        private ICollection<BizRuleCmdDataModel> m_Commands = ChildCollectionFactory.Current.CreateCollection<BizRuleCmdDataModel>();
        #endregion

        #region con/destructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public BizRuleDataModel() {
        }
        #endregion

        #region factory...
        /// <summary>
        /// Loads every rule through GetAll and returns the first whose Name equals moduleName in an
        /// exact, case-sensitive match. Returns null when none matches; if several rules share the
        /// name, the first one enumerated wins.
        /// </summary>
        public static BizRuleDataModel FindByModuleName(string moduleName) {
            return RepositoryProvider.Current.GetRepository<BizRuleDataModel>().GetAll().FirstOrDefault(x => x.Name == moduleName);
        }
        #endregion

        #region properties...
        public string Name {
            get {
                return Get( m_Name, null );
            }
            set {
                Set( ref m_Name, value, "Name" );
            }
        }

        public string Scripts {
            get {
                return Get( m_Scripts, null );
            }
            set {
                Set( ref m_Scripts, value, "Scripts" );
            }
        }

        public string Description {
            get {
                return Get( m_Description, null );
            }
            set {
                Set( ref m_Description, value, "Description" );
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
        /// Same window rule as BizRuleCmdDataModel.IsActive: a missing bound leaves that end open,
        /// the start is exclusive and the end inclusive. It is checked against local DateTime.Now
        /// at each read.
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

        public bool CatchErrors {
            get {
                return Get( m_CatchErrors, null );
            }
            set {
                Set( ref m_CatchErrors, value, "CatchErrors" );
            }
        }

        public int RunSequence {
            get {
                return Get( m_RunSequence, null );
            }
            set {
                Set( ref m_RunSequence, value, "RunSequence" );
            }
        }

        public string TypeKey {
            get {
                return Get( m_TypeKey, null );
            }
            set {
                Set( ref m_TypeKey, value, "TypeKey" );
            }
        }
        
        public ICollection<BizRuleCmdDataModel> Commands {
            get {
                return Get( m_Commands, null );
            }
            set {
                Set( ref m_Commands, value, "Commands" );
            }
        }
        #endregion

        
        public override string ToString() {
            return Name ?? base.ToString();
        }

        #region parent overrides...
        /// <summary>
        /// Replaces the base refresh with a single call that invalidates this rule in the current
        /// ScriptFactory; base.Refresh is not called.
        /// </summary>
        public override void Refresh() {
            ScriptFactory.Current.Invalidate( this );
        }
        #endregion

        #region IScriptDefinition members...
        public String GetModuleName() {
            return Name;
        }

        public String GetScripts() {
            return Scripts;
        }

        public String GetTypeKey() {
            return TypeKey;
        }
        
        /// <summary>
        /// These explicit implementations can only be reached through IScriptDefinition. The public
        /// GetModuleName, GetScripts and GetTypeKey above can also be called directly.
        /// </summary>
        IEnumerable<ICommandDefinition> IScriptDefinition.GetCommands() {
            return Commands;
        }
        
        Boolean IScriptDefinition.IsActive() {
            return IsActive;
        }
        
        Int32 IScriptDefinition.GetRunSequence() {
            return RunSequence;
        }
        #endregion
    }
}
