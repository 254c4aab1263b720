#pragma warning disable 1591

namespace PRIDALOR.Droid {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f070000
            public const int icon = 2131165184;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f090000
            public const int videoView = 2131296256;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f0c0000
            public const int Tabbar = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int Toolbar = 2131492865;
            
            // aapt resource value: 0x7f0c0002
            public const int activity_splash = 2131492866;
            
            // aapt resource value: 0x7f0c0003
            public const int activity_video = 2131492867;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f100000
            public const int MyTheme = 2131755008;
            
        }
    }
}
#pragma warning restore 1591
