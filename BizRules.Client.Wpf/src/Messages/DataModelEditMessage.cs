namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// Asks the shell to open an edit screen; IsNew marks a record not yet stored.
    /// </summary>
    public class DataModelEditMessage {
        public DataModelEditMessage(object dataModel) {
            DataModel = dataModel;
        }

        public object DataModel { get; private set; }
        public bool IsNew { get; set; }
    }
}
