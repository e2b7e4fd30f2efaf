namespace WebApplication1.ServiceReference1 {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceClient : System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>, WebApplication1.ServiceReference1.IService {
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate onBeginAddDelegate;
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate onEndAddDelegate;
        
        private System.Threading.SendOrPostCallback onAddCompletedDelegate;
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate onBeginAsynDelegate;
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate onEndAsynDelegate;
        
        private System.Threading.SendOrPostCallback onAsynCompletedDelegate;
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate onBeginInitDelegate;
        
        private System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate onEndInitDelegate;
        
        private System.Threading.SendOrPostCallback onInitCompletedDelegate;
        
        public ServiceClient() {
        }
        
        public ServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public ServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<WebApplication1.ServiceReference1.AddCompletedEventArgs> AddCompleted;
        
        public event System.EventHandler<WebApplication1.ServiceReference1.AsynCompletedEventArgs> AsynCompleted;
        
        public event System.EventHandler<WebApplication1.ServiceReference1.InitCompletedEventArgs> InitCompleted;
        
        public string Add() {
            return base.Channel.Add();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAdd(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAdd(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndAdd(System.IAsyncResult result) {
            return base.Channel.EndAdd(result);
        }
        
        private System.IAsyncResult OnBeginAdd(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginAdd(callback, asyncState);
        }
        
        private object[] OnEndAdd(System.IAsyncResult result) {
            string retVal = this.EndAdd(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAddCompleted(object state) {
            if ((this.AddCompleted != null)) {
                System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs)(state));
                this.AddCompleted(this, new WebApplication1.ServiceReference1.AddCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddAsync() {
            this.AddAsync(null);
        }
        
        public void AddAsync(object userState) {
            if ((this.onBeginAddDelegate == null)) {
                this.onBeginAddDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate(this.OnBeginAdd);
            }
            if ((this.onEndAddDelegate == null)) {
                this.onEndAddDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate(this.OnEndAdd);
            }
            if ((this.onAddCompletedDelegate == null)) {
                this.onAddCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddCompleted);
            }
            base.InvokeAsync(this.onBeginAddDelegate, null, this.onEndAddDelegate, this.onAddCompletedDelegate, userState);
        }
        
        public string Asyn() {
            return base.Channel.Asyn();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginAsyn(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAsyn(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndAsyn(System.IAsyncResult result) {
            return base.Channel.EndAsyn(result);
        }
        
        private System.IAsyncResult OnBeginAsyn(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginAsyn(callback, asyncState);
        }
        
        private object[] OnEndAsyn(System.IAsyncResult result) {
            string retVal = this.EndAsyn(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAsynCompleted(object state) {
            if ((this.AsynCompleted != null)) {
                System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs)(state));
                this.AsynCompleted(this, new WebApplication1.ServiceReference1.AsynCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AsynAsync() {
            this.AsynAsync(null);
        }
        
        public void AsynAsync(object userState) {
            if ((this.onBeginAsynDelegate == null)) {
                this.onBeginAsynDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate(this.OnBeginAsyn);
            }
            if ((this.onEndAsynDelegate == null)) {
                this.onEndAsynDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate(this.OnEndAsyn);
            }
            if ((this.onAsynCompletedDelegate == null)) {
                this.onAsynCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAsynCompleted);
            }
            base.InvokeAsync(this.onBeginAsynDelegate, null, this.onEndAsynDelegate, this.onAsynCompletedDelegate, userState);
        }
        
        public string Init() {
            return base.Channel.Init();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginInit(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInit(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndInit(System.IAsyncResult result) {
            return base.Channel.EndInit(result);
        }
        
        private System.IAsyncResult OnBeginInit(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginInit(callback, asyncState);
        }
        
        private object[] OnEndInit(System.IAsyncResult result) {
            string retVal = this.EndInit(result);
            return new object[] {
                    retVal};
        }
        
        private void OnInitCompleted(object state) {
            if ((this.InitCompleted != null)) {
                System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.InvokeAsyncCompletedEventArgs)(state));
                this.InitCompleted(this, new WebApplication1.ServiceReference1.InitCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InitAsync() {
            this.InitAsync(null);
        }
        
        public void InitAsync(object userState) {
            if ((this.onBeginInitDelegate == null)) {
                this.onBeginInitDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.BeginOperationDelegate(this.OnBeginInit);
            }
            if ((this.onEndInitDelegate == null)) {
                this.onEndInitDelegate = new System.ServiceModel.ClientBase<WebApplication1.ServiceReference1.IService>.EndOperationDelegate(this.OnEndInit);
            }
            if ((this.onInitCompletedDelegate == null)) {
                this.onInitCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInitCompleted);
            }
            base.InvokeAsync(this.onBeginInitDelegate, null, this.onEndInitDelegate, this.onInitCompletedDelegate, userState);
        }
    }
}
namespace WebApplication1.ServiceReference1 {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.1.com", ConfigurationName="ServiceReference1.IService", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.1.com/IService/Add", ReplyAction="http://www.1.com/IService/AddResponse")]
        string Add();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.1.com/IService/Add", ReplyAction="http://www.1.com/IService/AddResponse")]
        System.IAsyncResult BeginAdd(System.AsyncCallback callback, object asyncState);
        
        string EndAdd(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.1.com/IService/Asyn", ReplyAction="http://www.1.com/IService/AsynResponse")]
        string Asyn();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.1.com/IService/Asyn", ReplyAction="http://www.1.com/IService/AsynResponse")]
        System.IAsyncResult BeginAsyn(System.AsyncCallback callback, object asyncState);
        
        string EndAsyn(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.1.com/IService/Init", ReplyAction="http://www.1.com/IService/InitResponse")]
        string Init();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.1.com/IService/Init", ReplyAction="http://www.1.com/IService/InitResponse")]
        System.IAsyncResult BeginInit(System.AsyncCallback callback, object asyncState);
        
        string EndInit(System.IAsyncResult result);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AddCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public AddCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AsynCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public AsynCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class InitCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public InitCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
