namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// Asks the shell to delete the record.
    /// </summary>
    public class DataModelDeleteMessage {
        public DataModelDeleteMessage(object dataModel) {
            DataModel = dataModel;
        }

        public object DataModel { get; private set; }
    }
}
