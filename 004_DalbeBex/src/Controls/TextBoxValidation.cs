/*
 * Extends TextBox with dependency properties for a watermark hint and for validation state, all
 * meant to be shown by the control's template. Only ValidateError has logic: its change callback
 * recomputes the read-only HasValidateError, so setting an error message turns the flag on and
 * clearing it turns it off. IsValidateFailed and ValidateFailedText are plain values that nothing
 * here ties to ValidateError. The static constructor registers every property and points the
 * default style at this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
  /// <summary>
  /// Kontrolka TextBox dostarczaj¹ca kilka dodatkowyh funkcjonalnoœci. Wprowadzono
  /// funkcjonalnoœæ watermark oraz wprowadzania procedury walidacji.
  /// 
  /// Kontrolka poza normalnym zestawem procedur bla TextBox  oferuje zestaw w³aœciwoœci
  /// zale¿noœciowych:
  /// 1). Watermark     - Dostarcza informacji dla u¿ytkownika
  /// 2). ValidateError - Opis b³êdu walidacji; niepusta wartoœæ ustawia HasValidateError.
  /// 3). HasValidateError
  /// 4). IsValidateFailed - Ustawia visualny status kontrolki czy zwalidowana wartoœæ
  ///                       by³a poprawna czy nie.
  /// 5). ValidateFailedText - Tekst ostrzegawczy przekazuje informacje o niepoprawnie
  ///                          wprowadzonej wartoœci.
  /// 
  /// </summary>
  public class TextBoxValidation : TextBox
  {
    public static readonly DependencyProperty ValidateErrorProperty;
    public static readonly DependencyProperty WatermarkProperty;
    public static readonly DependencyProperty IsValidateFailedProperty;
    public static readonly DependencyProperty ValidateFailedTextProperty;
    /// <summary>
    /// Protected so that derived controls can write HasValidateError, while outside code sees only
    /// the read-only HasValidateErrorProperty.
    /// </summary>
    protected static readonly DependencyPropertyKey HasValidateErrorPropertyKey;
    public static readonly DependencyProperty HasValidateErrorProperty;
    static TextBoxValidation()
    {
      // Only ValidateError gets a change callback; the other properties are stored as given.
      TextBoxValidation.ValidateErrorProperty = DependencyProperty.Register("ValidateError", typeof(string), typeof(TextBoxValidation), new PropertyMetadata(null, new PropertyChangedCallback(ValidateErrorValueChanged)));
      TextBoxValidation.WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(TextBoxValidation), new PropertyMetadata(null));
      TextBoxValidation.IsValidateFailedProperty = DependencyProperty.Register("IsValidateFailed", typeof(bool), typeof(TextBoxValidation), new PropertyMetadata(false));
      TextBoxValidation.ValidateFailedTextProperty = DependencyProperty.Register("ValidateFailedText", typeof(string), typeof(TextBoxValidation), new PropertyMetadata(null));
      TextBoxValidation.HasValidateErrorPropertyKey = DependencyProperty.RegisterReadOnly("HasValidateError", typeof(bool), typeof(TextBoxValidation), new PropertyMetadata(false));
      TextBoxValidation.HasValidateErrorProperty = TextBoxValidation.HasValidateErrorPropertyKey.DependencyProperty;
      // Makes WPF look up the theme style keyed by TextBoxValidation instead of the TextBox one,
      // so the watermark and validation visuals must come from that style.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBoxValidation), new FrameworkPropertyMetadata(typeof(TextBoxValidation)));
    }
    //...............................................................................
    public TextBoxValidation()
    {
    }
    //...............................................................................
    public string Watermark
    {
      get
      {
        return (string)base.GetValue(TextBoxValidation.WatermarkProperty);
      }
      set
      {
        base.SetValue(TextBoxValidation.WatermarkProperty, value);
      }
    }
    //...............................................................................
    public string ValidateError
    {
      get
      {
        return (string)base.GetValue(ValidateErrorProperty);
      }
      set
      {
        base.SetValue(TextBoxValidation.ValidateErrorProperty, value);
      }
    }
    //...............................................................................
    public bool HasValidateError
    {
      get
      {
        return (bool)base.GetValue(HasValidateErrorProperty);
      }
      // Any value written here is replaced the next time ValidateError changes.
      protected set
      {
        base.SetValue(TextBoxValidation.HasValidateErrorPropertyKey, value);
      }
    }
    //...............................................................................
    public bool IsValidateFailed
    {
      get
      {
        return (bool)base.GetValue(TextBoxValidation.IsValidateFailedProperty);
      }
      set
      {
        base.SetValue(TextBoxValidation.IsValidateFailedProperty, value);
      }
    }
    //...............................................................................
    public string ValidateFailedText
    {
      get
      {
        return (string)base.GetValue(TextBoxValidation.ValidateFailedTextProperty);
      }
      set
      {
        base.SetValue(TextBoxValidation.ValidateFailedTextProperty, value);
      }
    }

    private static void ValidateErrorValueChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
      // A null or empty error gives false, and any other text gives true. For example, setting
      // "Required" and then "" turns the flag on and then off. Whitespace-only text counts as an
      // error.
      d.SetValue(TextBoxValidation.HasValidateErrorPropertyKey,
          !string.IsNullOrEmpty(((TextBoxValidation)d).ValidateError));
    }
  }
}
