namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// Asks the shell to save the record.
    /// </summary>
    public class DataModelSaveMessage {
        public DataModelSaveMessage(object dataModel) {
            DataModel = dataModel;
        }

        public object DataModel { get; private set; }
    }
}
