/*
 * Carries the changed property's name as PropertyChangedEventArgs, under its own type.
 */
using System.ComponentModel;

namespace CSharpClasses.Controls.Events
{
   public class ModelChangedEventArgs:PropertyChangedEventArgs
   {
      public ModelChangedEventArgs(string propertyName) : base(propertyName) { }
   }
}
