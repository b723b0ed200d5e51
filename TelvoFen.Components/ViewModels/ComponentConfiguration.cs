/*
 * Holds app-wide rendering flags (preview, prerender, interactive, online) as an object that
 * notifies on change. Each setter writes its backing field and raises PropertyChanged only when
 * the value really changes. Each new instance registers itself as the static
 * IComponentConfiguration.Instance, so code without a reference can reach the last one created.
 */
using System.Net.Http;
using TelvoFen.Components.Models;
using System.ComponentModel;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace TelvoFen.Components.ViewModels
{
	public interface IComponentConfiguration : INotifyPropertyChanged
	{
        public bool IsPreview { get; set; }
        public bool IsPrerender { get; set; }
        public bool IsInteractive { get; set; }
        public bool IsOnline { get; set; }
        
        public bool ShowPlaceholders { get; set; }

        /// <summary>
        /// Static slot shared by all implementers. It stays null until a ComponentConfiguration is
        /// constructed, and each new instance replaces the previous one.
        /// </summary>
        public static IComponentConfiguration Instance { get; set; }
    }

	public class ComponentConfiguration : IComponentConfiguration
	{
        private bool _isOnline;
        private bool _isInteractive;
        private bool _isPreview;
        private bool _isPrerender;
        private bool _showPlaceholders;
        

        public ComponentConfiguration()
		{
			IComponentConfiguration.Instance = this;
		}

        public bool IsInteractive
        {
            get => _isInteractive;
            set
            {
                // Returning on an equal value keeps listeners from reacting, and possibly
                // re-rendering, when nothing changed; the other setters follow the same pattern.
                if (value == _isInteractive) return;
                _isInteractive = value;
                OnPropertyChanged();
            }
        }

        public bool IsOnline
        {
            get => _isOnline;
            set
            {
                if (value == _isOnline) return;
                _isOnline = value;
                OnPropertyChanged();
            }
        }

        public bool IsPreview
        {
            get => _isPreview;
            set
            {
                if (value == _isPreview) return;
                _isPreview = value;
                OnPropertyChanged();
            }
        }

        public bool IsPrerender
        {
            get => _isPrerender;
            set
            {
                if (value == _isPrerender) return;
                _isPrerender = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPlaceholders
        {
            get => _showPlaceholders;
            set
            {
                if (value == _showPlaceholders) return;
                _showPlaceholders = value;
                OnPropertyChanged();
            }
        }

      

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the IsOnline setter raises the
        /// event with "IsOnline". When no handlers are attached, nothing is invoked.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
