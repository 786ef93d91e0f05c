/*
 * Holds one saved filter: a Guid fixed at construction, plus a label, an expression and a show
 * flag that raise PropertyChanged when they change, so bound views follow edits. Each setter
 * compares before assigning, so writing an equal value raises nothing. The constructor fills the
 * fields directly and raises no events.
 */
using System;
using System.ComponentModel;

namespace WiFiExplorer
{
    /// <summary>
    /// A saved filter expression with the label its button shows. The constructor's parameter
    /// names match the properties, so System.Text.Json builds filters through it when
    /// FilterManager loads them.
    /// </summary>
    public class Filter : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor; Id has no setter, so it never raises a change.
        /// </summary>
        private readonly Guid id;
        private string label;
        private string value;
        private bool show;

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler? PropertyChanged;

        #endregion

        public Guid Id
        {
            get { return this.id; }
        }

        public string Label
        {
            get { return this.label; }
            set
            {
                // String != compares ordinally, so a label that differs only in letter case still
                // counts as a change and is raised.
                if (value != this.label)
                {
                    this.label = value;
                    this.OnPropertyChanged(nameof(this.Label));
                }
            }
        }

        public string Value
        {
            get { return this.value; }
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    this.OnPropertyChanged(nameof(this.Value));
                }
            }
        }

        public bool Show
        {
            get { return this.show; }
            set
            {
                if (value != this.show)
                {
                    this.show = value;
                    this.OnPropertyChanged(nameof(this.Show));
                }
            }
        }

        public Filter(Guid id, string label, string value, bool show)
        {
            this.id = id;
            this.label = label;
            this.value = value;
            this.show = show;
        }

        /// <summary>
        /// Virtual so a subclass can see every change; the handler is read once into a local and
        /// invoked only when it is not null.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, args);
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
