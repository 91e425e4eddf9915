/*
 * Lets the user pick several items from ItemsSource into ItemsSelected through two template parts:
 * PART_Selector lists the items not yet chosen and PART_SelectedItems shows the chosen ones.
 * Picking an item in the selector adds it to ItemsSelected and to the chosen part. ItemsSelected
 * can be an IList, or an IDictionary filled from the item's Key and Value properties.
 * DeleteCommand takes an item back out, and both paths then rebuild the selector's list. The
 * isChangingSelected flag keeps the CollectionChanged notifications raised by these edits from
 * rebuilding the chosen part mid-edit. A PART_ToggleButton, if the template has one, is unchecked
 * after each rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Reflection;
using Prism.Commands;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Parts are looked up by name each time they are used, and a part that is absent or of another
    /// type is simply skipped.
    /// </summary>
    [TemplatePart(Name = "PART_SelectedItems", Type = typeof(ItemsControl))]
    [TemplatePart(Name = "PART_Selector", Type = typeof(Selector))]
    [TemplatePart(Name = "PART_DeleteButton", Type = typeof(Button))]
    public class KMultiComboBox : Control
    {
        /// <summary>
        /// Shares ItemsSourceChanged with ItemsSource; only changes to this property move the
        /// CollectionChanged subscription.
        /// </summary>
        public static readonly DependencyProperty ItemsSelectedProperty =
           DependencyProperty.Register("ItemsSelected", typeof(IEnumerable), typeof(KMultiComboBox), new FrameworkPropertyMetadata(null, ItemsSourceChanged));

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(KMultiComboBox), new FrameworkPropertyMetadata(null, ItemsSourceChanged));

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(KMultiComboBox), new PropertyMetadata(null));

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public IEnumerable ItemsSelected
        {
            get => (IEnumerable)GetValue(ItemsSelectedProperty);
            set => SetValue(ItemsSelectedProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Polecenie usunięcia elementu
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        static KMultiComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KMultiComboBox), new FrameworkPropertyMetadata(typeof(KMultiComboBox)));
        }
        public KMultiComboBox()
        {
            // CanRemoveItemSelectExecute returns true for every argument, so the command is not
            // disabled.
            DeleteCommand = new DelegateCommand<object>(RemoveItemSelectExecute, CanRemoveItemSelectExecute);
        }

        /// <summary>
        /// Możliwość usunięcia wybranego elementu
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanRemoveItemSelectExecute(object arg)
        {
            return true;
        }
        /// <summary>
        /// Usunięcie wybranego elementu i odświerzenie listy
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveItemSelectExecute(object obj)
        {
            if (ItemsSelected != null)
            {
                // Set before editing so the CollectionChanged raised by an observable
                // ItemsSelected makes UpdateItemsSelected return early instead of rebuilding the
                // chosen part during the removal.
                isChangingSelected = true;
                if (ItemsSelected is IList selectedSelected)
                    selectedSelected.Remove(obj);
                else if (ItemsSelected is IDictionary selectedDictionary)
                {
                    // Dictionary entries are removed by the Key property read from the item
                    // through reflection, such as a KeyValuePair's Key; an item with no Key
                    // property leaves the dictionary unchanged.
                    PropertyInfo key = obj.GetType().GetProperty("Key");
                    if (key != null)
                        selectedDictionary.Remove(key.GetValue(obj));
                }
                // The chosen part holds its own entries in Items, so it is updated by hand here.
                if (Template.FindName("PART_SelectedItems", this) is ItemsControl itemsControlPart_SelectedItems)
                    itemsControlPart_SelectedItems.Items.Remove(obj);

                // Rebuilding the choices puts the removed item back into the selector.
                UpdateAvaliableItems();
                isChangingSelected = false;
            }
        }
        /// <summary>
        /// Zmiana elementów w kontrolce
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KMultiComboBox kMultiComboBox)
            {
                // Only ItemsSelected is watched for content changes, since the chosen part mirrors
                // its contents.
                if (e.Property == ItemsSelectedProperty)
                {
                    // odpinamy poprzedni
                    if (e.OldValue is INotifyCollectionChanged incc)
                        incc.CollectionChanged -= kMultiComboBox.NewColChanged_CollectionChanged;

                    // przypinamy nowy
                    if (e.NewValue is INotifyCollectionChanged notify)
                        notify.CollectionChanged += kMultiComboBox.NewColChanged_CollectionChanged;
                }

                //Aktualizacja elementów
                kMultiComboBox.UpdateItemsSelected();
                // Called again after UpdateItemsSelected because that method returns without
                // rebuilding while isChangingSelected is set.
                kMultiComboBox.UpdateAvaliableItems();
            }
        }

        private void NewColChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Outside edits to ItemsSelected rebuild the chosen part and the choices; edits made
            // by this control are filtered out by isChangingSelected.
            UpdateItemsSelected();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Template.FindName("PART_Selector", this) is Selector partSelector)
                WeakEventManager<Selector, SelectionChangedEventArgs>.AddHandler(partSelector, nameof(partSelector.SelectionChanged), SelectionChanged);

            // The selected-items part is filled through Items, whether it is a Selector or a
            // plain ItemsControl.
            UpdateItemsSelected();

            UpdateAvaliableItems();
        }
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selector = sender as Selector;

            // Clearing SelectedItem below raises SelectionChanged again with a null SelectedItem,
            // which this check ignores.
            if (selector != null && selector.SelectedItem != null)
            {
                // Assigning a new list runs ItemsSourceChanged before isChangingSelected is set,
                // so both parts are rebuilt from the empty list first.
                if (ItemsSelected == null)
                    ItemsSelected = new List<object>();
                isChangingSelected = true;
                var item = selector.SelectedItem;
                selector.SelectedItem = null;

                if (ItemsSelected is IList selectedSelected)
                    selectedSelected.Add(item);
                else if (ItemsSelected is IDictionary selectedDictionary)
                {
                    // Dictionary entries are built from the item's Key and Value properties; an
                    // item lacking either is not added to the dictionary but is still added to the
                    // chosen part below.
                    var key = item.GetType().GetProperty("Key");
                    if (key != null)
                    {
                        var value = item.GetType().GetProperty("Value");
                        if (value != null)
                            selectedDictionary.Add(key.GetValue(item), value.GetValue(item));
                    }
                }

                if (Template.FindName("PART_SelectedItems", this) is ItemsControl itemsControlPart_SelectedItems)
                    itemsControlPart_SelectedItems.Items.Add(item);

                UpdateAvaliableItems();

                if (Template.FindName("PART_ToggleButton", this) is ToggleButton partToggleButton)
                    partToggleButton.IsChecked = false;
                isChangingSelected = false;
            }
        }

        //Gdy jest zmiana
        private bool isChangingSelected;
        /// <summary>
        /// Aktualizacja jaki element jest wybrany z kontrolki
        /// </summary>
        private void UpdateItemsSelected()
        {
            // While the control itself is editing ItemsSelected, its caller updates the parts
            // directly, so this rebuild and the choices rebuild below are both skipped.
            if (isChangingSelected)
                return;

            // Template?. tolerates calls from the property-change callback before any template is
            // applied.
            if ((Template?.FindName("PART_SelectedItems", this)) is ItemsControl partSelectedChoiceReadOnly)
            {
                // Rebuilt from scratch so the part lists ItemsSelected in its own order; null
                // entries are left out.
                partSelectedChoiceReadOnly.Items.Clear();
                if (ItemsSelected != null)
                {
                    foreach (var item in ItemsSelected)
                    {
                        if (item != null)
                            partSelectedChoiceReadOnly.Items.Add(item);
                    }
                }
            }
            UpdateAvaliableItems();
        }

        /// <summary>
        /// Aktualizacja dostępnych elementów
        /// </summary>
        private void UpdateAvaliableItems()
        {
            // Scenariusz: Pierwsze wczytanie kontrolki 
            // W projekcie może nie być szablonu
            // Podczas zmiany elementów szablon jest już dodany i inaczej jest wywoływana metoda
            if (Template != null)
            {
                if (Template.FindName("PART_Selector", this) is Selector selector)
                {
                    // Choices are rebuilt from scratch on every call; if ItemsSelected is null every
                    // source item is listed.
                    selector.Items.Clear();
                    if (ItemsSource != null)
                    {
                        foreach (var item in ItemsSource)
                        {
                            bool equal = false;

                            // Example: ItemsSource {A, B, C} with ItemsSelected {B} leaves A and C
                            // in the selector. Matching uses object.Equals, so an item that is
                            // equal by value to a chosen one also counts as chosen.
                            foreach (var itemSelected in ItemsSelected ?? new object[0])
                            {
                                if (object.Equals(itemSelected, item))
                                {
                                    equal = true;
                                    break;
                                }
                            }

                            if (!equal)
                            {
                                selector.Items.Add(item);
                            }
                        }
                    }
                }

                //Reset zaznaczenia
                if ((Template.FindName("PART_ToggleButton", this)) is ToggleButton ToggleButton)
                    ToggleButton.IsChecked = false;
            }
        }
    }
}
