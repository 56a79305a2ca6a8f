/*
 * One entry in a system log: text, a timestamp and a sequence number, tied to its log through
 * SystemLogId. SystemLog fetches the owning log from the current repository provider on every read
 * instead of holding a reference to it.
 */
using System;
using Aim;

namespace BizRules.DataModels {
    [Serializable]
    [Label("System Log Entry")]
    public class SystemLogEntryDataModel : DomainBase {
        #region member fields...
        private string m_SystemLogId;
        /// <summary>
        /// Set to local DateTime.Now when the entry object is constructed; assign LogDate to record
        /// a different time.
        /// </summary>
        private DateTime m_LogDate = DateTime.Now;
        private string m_LogText;
        private Int32 m_Sequence;
        #endregion

        #region constructors...
        [Obsolete( Constants.UseFactoryOrRepository )]
        public SystemLogEntryDataModel() {
        }
        #endregion

        #region properties...
        public string SystemLogId {
            get {
                return Get( m_SystemLogId, null );
            }
            set {
                Set( ref m_SystemLogId, value, "SystemLogId" );
            }
        }

        public SystemLogDataModel SystemLog {
            get {
                return RepositoryProvider.Current.GetRepository<SystemLogDataModel>().Find( SystemLogId );
            }
        }

        public string LogText {
            get {
                return Get( m_LogText, null );
            }
            set {
                Set( ref m_LogText, value, "LogText" );
            }
        }

        public DateTime LogDate {
            get {
                return Get( m_LogDate, null );
            }
            set {
                Set( ref m_LogDate, value, "LogDate" );
            }
        }

        public Int32 Sequence {
            get {
                return Get( m_Sequence, null );
            }
            set {
                Set( ref m_Sequence, value, "Sequence" );
            }
        }
        #endregion
    }
}
