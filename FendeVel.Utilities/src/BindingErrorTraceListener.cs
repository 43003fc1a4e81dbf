/*
 * Shows data-binding errors as message boxes. Write collects message fragments in a buffer, and
 * WriteLine appends the last fragment, shows the whole text and empties the buffer.
 */
using System.Diagnostics;
using System.Text;
using System.Windows;

namespace FendeVel.Utilities
{
   public class BindingErrorTraceListener : TraceListener
   {
      public static void Initialize()
      {
         PresentationTraceSources.DataBindingSource.Listeners.Add(new BindingErrorTraceListener());
         // Error level keeps binding warnings and information messages out of the listener.
         PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
      }
      public override void Write(string message)
      {
         _MessageBuilder.Append(message);
      }
      public override void WriteLine(string message)
      {
         Write(message);
         MessageBox.Show(_MessageBuilder.ToString(), "Binding error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
         _MessageBuilder.Clear();
      }
      private readonly StringBuilder _MessageBuilder = new StringBuilder();
   }
}
