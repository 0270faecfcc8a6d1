namespace midaLor.Whatsapp {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(WhatsAppMobiles))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SystemColumns {
        
        private string uSER_IDField;
        
        private string ipField;
        
        private string cHECK_SUMField;
        
        private System.DateTime tIME_STAMPField;
        
        private int sITE_IDField;
        
        private string sYSTEM_IDField;
        
        public string USER_ID {
            get {
                return this.uSER_IDField;
            }
            set {
                this.uSER_IDField = value;
            }
        }
        
        public string IP {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        public string CHECK_SUM {
            get {
                return this.cHECK_SUMField;
            }
            set {
                this.cHECK_SUMField = value;
            }
        }
        
        public System.DateTime TIME_STAMP {
            get {
                return this.tIME_STAMPField;
            }
            set {
                this.tIME_STAMPField = value;
            }
        }
        
        public int SITE_ID {
            get {
                return this.sITE_IDField;
            }
            set {
                this.sITE_IDField = value;
            }
        }
        
        public string SYSTEM_ID {
            get {
                return this.sYSTEM_IDField;
            }
            set {
                this.sYSTEM_IDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class WhatsAppMobiles : SystemColumns {
        
        private long wHATSAPP_MOBILES_IDField;
        
        private string mOBILE_NOField;
        
        private string rEF_NOField;
        
        private string pROFILE_PHOTOField;
        
        private string dESCRIPTIONField;
        
        private string cONTACT_NAMEField;
        
        private int iS_PROCESSEDField;
        
        private System.DateTime uPDATED_TIMESTAMPField;
        
        private bool iS_DELETEDField;
        
        public long WHATSAPP_MOBILES_ID {
            get {
                return this.wHATSAPP_MOBILES_IDField;
            }
            set {
                this.wHATSAPP_MOBILES_IDField = value;
            }
        }
        
        public string MOBILE_NO {
            get {
                return this.mOBILE_NOField;
            }
            set {
                this.mOBILE_NOField = value;
            }
        }
        
        public string REF_NO {
            get {
                return this.rEF_NOField;
            }
            set {
                this.rEF_NOField = value;
            }
        }
        
        public string PROFILE_PHOTO {
            get {
                return this.pROFILE_PHOTOField;
            }
            set {
                this.pROFILE_PHOTOField = value;
            }
        }
        
        public string DESCRIPTION {
            get {
                return this.dESCRIPTIONField;
            }
            set {
                this.dESCRIPTIONField = value;
            }
        }
        
        public string CONTACT_NAME {
            get {
                return this.cONTACT_NAMEField;
            }
            set {
                this.cONTACT_NAMEField = value;
            }
        }
        
        public int IS_PROCESSED {
            get {
                return this.iS_PROCESSEDField;
            }
            set {
                this.iS_PROCESSEDField = value;
            }
        }
        
        public System.DateTime UPDATED_TIMESTAMP {
            get {
                return this.uPDATED_TIMESTAMPField;
            }
            set {
                this.uPDATED_TIMESTAMPField = value;
            }
        }
        
        public bool IS_DELETED {
            get {
                return this.iS_DELETEDField;
            }
            set {
                this.iS_DELETEDField = value;
            }
        }
    }
}
