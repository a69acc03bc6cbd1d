namespace TorvaDor
{
    partial class MivozaSysMonitorService
    {
        private System.ComponentModel.IContainer components = null;
        private System.Diagnostics.EventLog eventLog1;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.eventLog1 = new System.Diagnostics.EventLog();

            // eventLog1
            // 
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
            this.eventLog1.EntryWritten += new System.Diagnostics.EntryWrittenEventHandler(this.eventLog1_EntryWritten);

            // MivozaSysMonitorService
            ServiceName = "HomeServerMonService";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();
        }

        #endregion
    }
}
