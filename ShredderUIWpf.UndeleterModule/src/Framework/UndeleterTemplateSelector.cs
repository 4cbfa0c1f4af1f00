/*
 * Picks the row template for the tree: Chapter items get ChapterDataTemplate, and every other
 * item, null included, gets FileInfoToRecoverDataTemplate. Either property stays null if it is
 * never assigned.
 */
using System.Windows;
using System.Windows.Controls;
using ShredderUIWpf.Common.Interfaces;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.UndeleterModule.Model;

namespace ShredderUIWpf.UndeleterModule.Framework
{
    public class UndeleterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChapterDataTemplate { get; set; }
        public DataTemplate FileInfoToRecoverDataTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is Chapter)
                return ChapterDataTemplate;
            else
                return FileInfoToRecoverDataTemplate;
        }
    }
}
