/*
 * A named log that owns a list of SystemLogEntryDataModel entries. FindByName finds a log or
 * creates it: it returns the stored log with the given name, first creating and saving one if none
 * exists. Entries are held in a child collection made by the current ChildCollectionFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aim;

namespace BizRules.DataModels {

    [Serializable]
    [Label("System Log")]
    public class SystemLogDataModel : DomainBase {
        #region member fields...
        private string m_Name;
        private string m_Notes;
        private ICollection<SystemLogEntryDataModel> m_LogEntries = ChildCollectionFactory.Current.CreateCollection<SystemLogEntryDataModel>();
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public SystemLogDataModel() {
        }
        #endregion

        #region factory methods...
        /// <summary>
        /// A name for which IsNil holds becomes "Application". The lookup loads all logs and
        /// matches Name exactly. A new log gets empty Notes and is saved straight away, so a later
        /// call with the same name finds it instead of creating another.
        /// </summary>
        public static SystemLogDataModel FindByName(string name) {
            if ( name.IsNil() )
                name = "Application";

            Repository<SystemLogDataModel> repository = RepositoryProvider.Current.GetRepository<SystemLogDataModel>();
            SystemLogDataModel rval = repository.GetAll().FirstOrDefault(x => x.Name == name);
            if ( null == rval ) {
                rval = repository.Create();
                rval.Name = name;
                rval.Notes = String.Empty;
                repository.Save(rval, null);
            }

            return rval;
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

        public string Notes {
            get {
                return Get( m_Notes, null );
            }
            set {
                Set( ref m_Notes, value, "Notes" );
            }
        }
        
        public ICollection<SystemLogEntryDataModel> LogEntries {
            get {
                return Get( m_LogEntries, null );
            }
            set {
                Set( ref m_LogEntries, value, "LogEntries" );
            }
        }
        #endregion

        public override string ToString() {
            return this.Name ?? base.ToString();
        }
    }
}
