using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrivoDor.Common
{
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ProductInfo
    {
        private ProductInfoModels[] itemsField;

        [XmlElement("Models", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProductInfoModels[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }

    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [XmlType(AnonymousType = true)]
    public class ProductInfoModels
    {
        private ProductInfoModelsModelName[] modelNameField;
        private string productClassField;
        private string deviceTypeField;
        private string familyNameField;
        private string communicationModeField;
        private bool SparkField;
        private bool scanField;
        private bool captureAppField;
        private bool printerInstallWizardField;
        private bool tonerDeviceField;
        private bool GothamWinNotSupportedField;
        private bool changeSettingsBlockedField;
        private string productIdField;
        private string productNumberField;

        public ProductInfoModels()
        {
            this.scanField = false;
            this.captureAppField = false;
            this.printerInstallWizardField = false;
            this.tonerDeviceField = false;
            this.changeSettingsBlockedField = false;
            this.GothamWinNotSupportedField=false;
        }

        [XmlElement("ModelName", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public ProductInfoModelsModelName[] ModelName
        {
            get
            {
                return this.modelNameField;
            }
            set
            {
                this.modelNameField = value;
            }
        }

        [XmlAttribute]
        public string ProductClass
        {
            get
            {
                return this.productClassField;
            }
            set
            {
                this.productClassField = value;
            }
        }

        [XmlAttribute]
        public string DeviceType
        {
            get
            {
                return this.deviceTypeField;
            }
            set
            {
                this.deviceTypeField = value;
            }
        }

        [XmlAttribute]
        public string FamilyName
        {
            get
            {
                return this.familyNameField;
            }
            set
            {
                this.familyNameField = value;
            }
        }

        [XmlAttribute]
        public string CommunicationMode
        {
            get
            {
                return this.communicationModeField;
            }
            set
            {
                this.communicationModeField = value;
            }
        }

        [XmlAttribute]
        public bool Spark
        {
            get
            {
                return this.SparkField;
            }
            set
            {
                this.SparkField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool Scan
        {
            get
            {
                return this.scanField;
            }
            set
            {
                this.scanField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool CaptureApp
        {
            get
            {
                return this.captureAppField;
            }
            set
            {
                this.captureAppField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool PIWSupported
        {
            get
            {
                return this.printerInstallWizardField;
            }
            set
            {
                this.printerInstallWizardField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool TonerDevice
        {
            get
            {
                return this.tonerDeviceField;
            }
            set
            {
                this.tonerDeviceField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool GothamWinNotSupported
        {
            get
            {
                return this.GothamWinNotSupportedField;
            }
            set
            {
                this.GothamWinNotSupportedField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ChangeSettingsBlocked
        {
            get
            {
                return this.changeSettingsBlockedField;
            }
            set
            {
                this.changeSettingsBlockedField = value;
            }
        }

        [GeneratedCode("xsd", "4.0.30319.33440")]
        [DebuggerStepThrough]
        [XmlType(AnonymousType = true)]
        public class ProductInfoModelsModelName
        {
            private string productIDField;
            private string productNumberField;
            private string valueField;

            [XmlAttribute]
            public string ProductID
            {
                get
                {
                    return this.productIDField;
                }
                set
                {
                    this.productIDField = value;
                }
            }

            [XmlAttribute]
            public string ProductNumber
            {
                get
                {
                    return this.productNumberField;
                }
                set
                {
                    this.productNumberField = value;
                }
            }

            [XmlText]
            public string Value
            {
                get
                {
                    return this.valueField;
                }
                set
                {
                    this.valueField = value;
                }
            }
        }
    }
}
