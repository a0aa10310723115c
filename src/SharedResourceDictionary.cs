using System;
using System.Windows;

namespace Connect
{
    /// <summary>
    /// The dictionaries the controls merge into their resources. Each is loaded once and the same
    /// instance is returned on every read, so a control can remove the one it added.
    /// </summary>
    public static class SharedResourceDictionary
    {
        private static ResourceDictionary s_sharedDictionary;
        private static ResourceDictionary s_colorDictionary;
        private static ResourceDictionary s_treeDictionary;

        public static ResourceDictionary SharedDictionary
        {
            get { return s_sharedDictionary ?? (s_sharedDictionary = Load("SharedDictionary.xaml")); }
        }

        public static ResourceDictionary ColorDictionary
        {
            get { return s_colorDictionary ?? (s_colorDictionary = Load("ColorDictionary.xaml")); }
        }

        public static ResourceDictionary TreeDictionary
        {
            get { return s_treeDictionary ?? (s_treeDictionary = Load("TreeDictionary.xaml")); }
        }

        private static ResourceDictionary Load(string name)
        {
            return (ResourceDictionary)Application.LoadComponent(new Uri("/Connect;component/" + name, UriKind.Relative));
        }
    }
}
