namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// The record is about to be saved; a handler that sets IsCanceled stops it.
    /// </summary>
    public class DataModelSavingMessage {
        public DataModelSavingMessage(object dataModel) {
            DataModel = dataModel;
        }

        public object DataModel { get; private set; }
        public bool IsCanceled { get; set; }
    }
}
