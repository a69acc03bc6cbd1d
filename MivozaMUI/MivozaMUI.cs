namespace TorvaDor {
    using System;
    using System.Text;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    /// Summary description for MivozaMUI
    /// </summary>
    public class MivozaMUI {
        private ResourceManager m_gRM = null;

        /// <summary>
        /// constructor
        /// </summary>
        public MivozaMUI() {
            // Resources come from this assembly's embedded "MivozaMUI.MivozaWHSMUI" set.
            m_gRM = new ResourceManager("MivozaMUI.MivozaWHSMUI", Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// get MUI value
        /// </summary>
        public string GetMUIString(string sValue) {
            string sRetVal = null;

            try {
                sRetVal = m_gRM.GetString(sValue);
            } catch (Exception ex) {
                // Any failure during lookup comes back as the exception message, so callers get
                // display text instead of an exception and cannot tell an error from a real
                // string.
                return ex.Message;
            }
            return sRetVal;
        }
    }
}
