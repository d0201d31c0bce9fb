/*
 * Merges the resource dictionary at a URI into the application's resources, so it applies
 * everywhere and not only to the control it is called on. Each call adds another dictionary.
 */
using System;
using System.Windows.Controls;

namespace ProFlightCombat.Rhino
{
    public static class UserControlExtension
    {
        public static void ApplyTemplateFile(this UserControl input, Uri uri)
        {
            System.Windows.ResourceDictionary resourceDictionary = new System.Windows.ResourceDictionary();
            resourceDictionary.Source = uri;
            System.Windows.Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
        }
    }
}
