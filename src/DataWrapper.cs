/*
 * Carries the dragged data and its visual from the drag helper to the drop helper; reading Visual
 * before it has been set throws.
 */
using System;
using System.Windows;

namespace Connect
{
    public class DataWrapper : IDataWrapper
    {
        public object Data
        {
            get { return this._data; }
            set { this._data = value; }
        }

        public UIElement Visual
        {
            get {
                if (_visual == null)
                    throw new Exception("no visual");
                return this._visual; }
            set { this._visual = value; }
        }

        private object _data;
        private UIElement _visual;
    }
}
