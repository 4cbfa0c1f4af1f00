/*
 * Lets XAML bind a command to a TextBox so that releasing the Return key runs it. Setting the
 * Command attached property on a TextBox gets or creates that box's one TextBoxEnterBehavior,
 * which is kept in a second attached property, and hands it the new command. The behavior's key
 * handler then runs whichever command it holds at that moment through the base class.
 */
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ShredderUIWpf.SearchFilesModule.Helpers
{
    public class TextBoxEnterBehavior : CommandBehaviorBase<TextBox>
    {
        public TextBoxEnterBehavior(TextBox element) : base(element)
        {
            // The handler fires on key release. It is added once per behavior, and Attached reuses
            // the stored behavior, so binding a new command adds no second handler.
            element.KeyUp += (sender, args) =>
            {
                if (args.Key == Key.Return)
                {
                    ExecuteCommand();
                }
            };
        }
    }

    public static class Attached
    {
        /// <summary>
        /// The change callback passes each changed value on to the box's behavior. That includes
        /// null, which leaves the behavior with no command.
        /// </summary>
        private static readonly DependencyProperty CommandProperty
               = DependencyProperty.RegisterAttached("Command",
                                                     typeof(ICommand),
                                                     typeof(Attached),
                                                     new PropertyMetadata(OnSetCommandCallback));

        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void OnSetCommandCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var element = dependencyObject as TextBox;
            // Other element types keep the value but get no behavior, so the Return key does
            // nothing on them.
            if (element != null)
            {
                GetOrCreateBehavior(element).Command = e.NewValue as ICommand;
            }
        }

        /// <summary>
        /// Holds the per-box behavior, so the behavior and its key handler live as long as the
        /// element holds this value.
        /// </summary>
        private static readonly DependencyProperty TextBoxEnterCommandBehaviorProperty
            = DependencyProperty.RegisterAttached("TextBoxEnterCommandBehavior",
                                                  typeof(TextBoxEnterBehavior),
                                                  typeof(Attached),
                                                  null);

        private static TextBoxEnterBehavior GetOrCreateBehavior(TextBox element)
        {
            var behavior = element.GetValue(TextBoxEnterCommandBehaviorProperty) as TextBoxEnterBehavior;
            // This is the first command set on this box: create the behavior and store it so later
            // sets reuse it.
            if (behavior == null)
            {
                behavior = new TextBoxEnterBehavior(element);
                element.SetValue(TextBoxEnterCommandBehaviorProperty, behavior);
            }
            return behavior;
        }

        public static TextBoxEnterBehavior GetTextBoxEnterCommandBehavior(DependencyObject obj)
        {
            return (TextBoxEnterBehavior)obj.GetValue(TextBoxEnterCommandBehaviorProperty);
        }

        public static void SetTextBoxEnterCommandBehavior(DependencyObject obj, TextBoxEnterBehavior value)
        {
            obj.SetValue(TextBoxEnterCommandBehaviorProperty, value);
        }
    }
}
