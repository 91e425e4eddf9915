/*
 * View model for a fixed-size dialog. The constructor turns the requested buttons value into
 * labelled button definitions, and each one raises ButtonEvent with its own enum value when
 * executed.
 */
using DalbeBex.Resources.Lang.TextDict;
using BridaZa.Stuff.Components;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BridaZa.Stuff.Windows {
    public class MessageBox : BindableBase, IComponentBasic, IWindowStyle {
        private string title;
        private string text;
        private MessageBoxButton buttons;

        /// <summary>
        /// Subscriptions are accepted and discarded, so this component never raises a status
        /// change.
        /// </summary>
        event EventHandler<StatusChangedEventArgs> IComponentBasic.StatusChangedEvent {
            add { }
            remove { }
        }

        public string Title => title;
        public string Text => text;
        public WindowStyle WindowStyle => WindowStyle.SingleBorderWindow;
        public ResizeMode ResizeMode => ResizeMode.NoResize;

        public List<ButtonDefinition> Buttons { get; } = new();

        public event EventHandler<MessageBoxButton> ButtonEvent;


        public MessageBox(string text, string title, MessageBoxButton buttons) {
            this.title = title;
            this.text = text;
            this.buttons = buttons;

            var values = Enum.GetValues<MessageBoxButton>();
            foreach (var button in values) {
                // Keeps each value whose set bits all appear in buttons; a zero-valued member
                // always passes this test.
                if ((button & buttons) == button) {
                    // Labels come from keys such as txtButYes for a value named Yes. Each foreach
                    // iteration has its own variable, so every command reports its own value.
                    Buttons.Add(
                        new ButtonDefinition(
                            LanguageDict.GetText($"txtBut{button.ToString()}"),
                            new DelegateCommand(() => ButtonEvent?.Invoke(this, button))
                        )
                    );
                }
            }
        }
    }
}
