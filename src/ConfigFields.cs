/*
 * Holds the integrator's settings. populate fills them from the attributes of one XML element,
 * Clear puts the per-session flags back to their defaults, and logIt writes a subset of them to a
 * Log. setBar and barProcessor turn the processor into status text. The owning EasyIntegrator is
 * kept so defaultScreen can check its mode and the status text can read its
 * communicationFields.MachineNameIP. Those two status methods read the processor through
 * easyIntegrator.configFields, not through this instance.
 */
namespace cyredex
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    public sealed class ConfigFields
    {
        public int ScreenNumber;
        public bool ProcessAfterSwipe = true;
        /// <summary>
        /// Compared with CIPUtils.MIVONO_NET by inCustomerMode, setBar and barProcessor; populate
        /// replaces this default with the raw attribute text.
        /// </summary>
        public string Processor = CIPUtils.LOCAL_SERVER;
        public bool UseFees = false;
        public bool UseTips = false;
        internal bool UseGift = false;
        public bool UseLevel2 = false;
        public bool DisplayResultScreen = false;
        public bool DisplayResultScreenOnError = false;
        internal bool DisplayNoResult = true;
        public bool PopupOnDebit = false;
        internal bool useACHFormat = false;
        internal string defaultACHFormat = "";
        internal string achFormats = "";
        internal bool LogActive = false;
        internal int screenColor;
        internal int buttonsColor;
        internal DateTime LogDate;
        private EasyIntegrator easyIntegrator;

        internal ConfigFields(EasyIntegrator easyIntegrator)
        {
            this.easyIntegrator = easyIntegrator;
            this.Clear();
        }

        /// <summary>
        /// Processor, UseFees, screenColor, buttonsColor and LogDate are not touched here, so they
        /// keep whatever the constructor or the last populate set.
        /// </summary>
        public void Clear()
        {
            this.UseLevel2 = false;
            this.UseTips = false;
            this.UseGift = false;
            this.DisplayResultScreen = false;
            this.DisplayResultScreenOnError = false;
            this.DisplayNoResult = true;
            this.ScreenNumber = this.defaultScreen();
            this.PopupOnDebit = false;
            this.LogActive = false;
            this.ProcessAfterSwipe = true;
            this.useACHFormat = false;
            this.defaultACHFormat = "";
            this.achFormats = "";
        }

        /// <summary>
        /// Standard mode maps to screen 0 and any other mode to screen 1, while populate falls back
        /// to 1 when ScreenNumber does not parse.
        /// </summary>
        internal int defaultScreen()
        {
            if (EasyIntegrator.inStandardMode())
            {
                return 0;
            }
            return 1;
        }

        internal bool inCustomerMode()
        {
            return this.Processor.Equals(CIPUtils.MIVONO_NET);
        }

        /// <summary>
        /// The string is only built when the log is active, and it leaves out UseGift,
        /// DisplayNoResult, the ACH fields, the colors and LogDate.
        /// </summary>
        internal void logIt(Log log)
        {
            if (log.isActive)
            {
                string st;
                st = "ConfigFields: DisplayResultScreen: " + CIPUtils.booleanString(this.DisplayResultScreen) + " - DisplayResultScreenOnError: " + CIPUtils.booleanString(this.DisplayResultScreenOnError) + " - PopupOnDebit: " + CIPUtils.booleanString(this.PopupOnDebit) + " - ProcessAfterSwipe: " + CIPUtils.booleanString(this.ProcessAfterSwipe) + " - Processor: " + this.Processor + " - ScreenNumber: " + this.ScreenNumber + " - UseFees: " + CIPUtils.booleanString(this.UseFees) + " - UseLevel2: " + CIPUtils.booleanString(this.UseLevel2) + " - UseTips: " + CIPUtils.booleanString(this.UseTips);
                log.log(st);
            }
        }


        internal void populate(XmlElement elem)
        {
            this.ProcessAfterSwipe = CIPUtils.isTrue(elem.GetAttribute("ProcessAfterSwipe"));
            this.Processor = elem.GetAttribute("Processor");
            // ScreenNumber falls back to 1, and the two colors below fall back to 0, whenever
            // parseInt cannot read the attribute.
            this.ScreenNumber = CIPUtils.parseInt(elem.GetAttribute("ScreenNumber"), 1);
            this.PopupOnDebit = CIPUtils.isTrue(elem.GetAttribute("PopupOnDebit"));
            this.DisplayResultScreen = CIPUtils.isTrue(elem.GetAttribute("DisplayResultScreen"));
            this.DisplayResultScreenOnError = CIPUtils.isTrue(elem.GetAttribute("DisplayResultScreenOnError"));
            this.DisplayNoResult = CIPUtils.isTrue(elem.GetAttribute("DisplayNoResult"));
            this.UseTips = CIPUtils.isTrue(elem.GetAttribute("UseTips"));
            this.UseGift = CIPUtils.isTrue(elem.GetAttribute("UseGift"));
            this.UseLevel2 = CIPUtils.isTrue(elem.GetAttribute("UseLevel2"));
            this.UseFees = CIPUtils.isTrue(elem.GetAttribute("UseFees"));
            this.screenColor = CIPUtils.parseInt(elem.GetAttribute("ScreenColor"), 0);
            this.buttonsColor = CIPUtils.parseInt(elem.GetAttribute("ButtonsColor"), 0);
            this.useACHFormat = CIPUtils.isTrue(elem.GetAttribute("UseACHFormat"));
            this.achFormats = elem.GetAttribute("ACHFormats");
            this.defaultACHFormat = elem.GetAttribute("DefaultACHFormat");
            this.LogActive = CIPUtils.isTrue(elem.GetAttribute("LogActive"));
            // A LogDate that does not parse is ignored, so LogDate keeps its earlier value, which
            // is DateTime.MinValue on an instance that never parsed one.
            try
            {
                this.LogDate = DateTime.Parse(elem.GetAttribute("LogDate"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The MachineNameIP part is shown only when the processor is not MIVONO_NET.
        /// </summary>
        internal void setBar(StatusStrip strip)
        {
            // The strip needs at least two items: index 0 gets the version and index 1 the
            // processor text.
            strip.Items[0].Text = "DLL Version: " + EasyIntegrator.GetVersion(false);
            string processor = this.easyIntegrator.configFields.Processor;
            if (!processor.Equals(CIPUtils.MIVONO_NET))
            {
                processor = processor + " - " + this.easyIntegrator.communicationFields.MachineNameIP;
            }
            strip.Items[1].Text = "Processor: " + processor;
        }

        /// <summary>
        /// Builds the same text that setBar puts in item 1: with Processor "P" other than
        /// MIVONO_NET and MachineNameIP "H", the result is "Processor: P - H".
        /// </summary>
        internal string barProcessor()
        {
            string processor = this.easyIntegrator.configFields.Processor;
            if (!processor.Equals(CIPUtils.MIVONO_NET))
            {
                processor = processor + " - " + this.easyIntegrator.communicationFields.MachineNameIP;
            }
            return "Processor: " + processor;
        }
    }
}
