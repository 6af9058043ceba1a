using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
namespace cyredex.ralmetia {
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    internal class searchMerchantsCountCompletedEventArgs : AsyncCompletedEventArgs {
        private object[] results;
        
        public searchMerchantsCountCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MerchantSearchResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MerchantSearchResult)(this.results[0]));
            }
        }
    }
}
