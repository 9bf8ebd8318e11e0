/*
 * Extends the generated settings class with a parameterless constructor and two empty
 * settings-event handlers.
 */
namespace FenreVan.MessageLog.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// The static Default instance is created through this constructor.
        /// </summary>
        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }
        
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
