namespace RCAddInRevCloudCS {
    using System;
    using RootPro.RootProCAD;
    using RootPro.RootProCAD.Command;
    
    
    /// <summary>
    /// RootProCAD アプリケーション オブジェクトを表します。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Applications.ProgrammingModel.dll", "9.0.0.0")]
    public sealed partial class RootProCADApplication : ApplicationEntryPoint, Microsoft.VisualStudio.Tools.Applications.Runtime.IEntryPoint {
        
        private System.EventHandler _EventHandlerStartup;
        
        private System.EventHandler _EventHandlerShutdown;
        
        /// <summary>アプリケーション スタートアップ イベント。</summary>
        public event System.EventHandler Startup {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this._EventHandlerStartup = (System.EventHandler)System.Delegate.Combine(_EventHandlerStartup, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this._EventHandlerStartup = (System.EventHandler)System.Delegate.Remove(_EventHandlerStartup, value);
            }
        }
        
        /// <summary>アプリケーション シャットダウン イベント。</summary>
        public event System.EventHandler Shutdown {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this._EventHandlerShutdown = (System.EventHandler)System.Delegate.Combine(_EventHandlerShutdown, value);
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this._EventHandlerShutdown = (System.EventHandler)System.Delegate.Remove(_EventHandlerShutdown, value);
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        private void OnStartup() {
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization() {
            base.FinishInitialization();
            this.OnStartup();
            this.InternalStartup();
            if ((this._EventHandlerStartup != null)) {
                this._EventHandlerStartup(this, new System.EventArgs());
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override void OnShutdown() {
            if ((this._EventHandlerShutdown != null)) {
                this._EventHandlerShutdown(this, new System.EventArgs());
            }
            base.OnShutdown();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        protected override string PrimaryCookie {
            get {
                return "RootProCADApplication";
            }
        }
    }
}
