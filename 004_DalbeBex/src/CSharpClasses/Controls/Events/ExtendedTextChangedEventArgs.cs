using System;
using System.Windows;
using DalbeBex.Controls.Primitive.Enums;

namespace CSharpClasses.Controls.Events
{
   /// <summary>
   /// Carries the kind of change, the full text after it and the text that was inserted.
   /// </summary>
   public class ExtendedTextChangedEventArgs : RoutedEventArgs
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ExtendedTextChangedEventArgs"/>
      /// class.
      /// </summary>
      /// <param name="routedEvent">The routed event.</param>
      public ExtendedTextChangedEventArgs(RoutedEvent routedEvent, TextChangedType type, string text, string insertedText) : base(routedEvent)
      {
         // Without an explicit source, the element raising the routed event becomes the source.
         Type = type;
         Text = text;
         InsertedText = insertedText;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="ExtendedTextChangedEventArgs"/>
      /// class.
      /// </summary>
      /// <param name="routedEvent">The routed event.</param>
      /// <param name="source">The events source.</param>
      public ExtendedTextChangedEventArgs(RoutedEvent routedEvent, object source, TextChangedType type, string text, string insertedText) : base(routedEvent, source)
      {
         Type = type;
         Text = text;
         InsertedText = insertedText;
      }

      /// <summary>
      /// Gets the text box text.
      /// </summary>
      /// <value>The text box text.</value>
      public string Text { get; private set; }

      /// <summary>
      /// Only the newly inserted part, as opposed to the whole text in Text.
      /// </summary>
      public string InsertedText { get; private set; }

      public TextChangedType Type { get; private set; }

      public int Timestamp { get; private set; }

   };
}
