namespace BizRules.Client.Wpf.Messages {
    /// <summary>
    /// The record is about to be deleted; a handler that sets IsCanceled stops it.
    /// </summary>
    public class DataModelDeletingMessage {
        public DataModelDeletingMessage(object dataModel) {
            DataModel = dataModel;
        }

        public object DataModel { get; private set; }
        public bool IsCanceled { get; set; }
    }
}
