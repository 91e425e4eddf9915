using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows;
using System;
using DalbeBex.Controls.Manager;


namespace DalbeBex.Controls
{
    /// <summary>
    /// Rozszerzony o zaznaczanie.
    /// Powinno działać identycznie jak w przeglądarkach internetowych.
    /// Zaznaczając waktualny text bax i przechodząc do kolejnego, zaznaczony jest cały text box.
    /// Przechody zaznaczeń trzmają odpowiednią kolejność.
    /// </summary>
    public class ExtendedRichTextBox :RichTextBox
    {
        #region Manager
        /// <summary>
        /// Every box created between CreateNewGroupManager and StopGroupingObject shares this
        /// manager. Boxes created outside that window have none and select only within themselves.
        /// </summary>
        private static ExtendedRichTextBoxGroupManager lastGroupManager = null;
        private ExtendedRichTextBoxGroupManager groupManager;

        /// <summary>
        /// Tworzy nowego manadżera do grupowania. 
        /// Wszystkie tworzone obiekty tu na tym do momentu StopGroupingObject będą pod wpływem tego manadżera.
        /// Manager odpowiada za grupowanie wszystkich kontrolek.
        /// Czyli jego przeznaczenie to zaznaczenie wielu RichTextBox-ów
        /// </summary>
        public static void CreateNewGroupManager()
        {
            lastGroupManager = new ExtendedRichTextBoxGroupManager();
        }
        /// <summary>
        /// Zatrzymuje grupowanie obiektów.
        /// Powoduje zerwanie powiązania na tym managerze i potwierdza utworzenie obietów, żeby nie tworzyły się na ich bazie kolejne aktywne grupy.
        /// </summary>
        public static void StopGroupingObject()
        {
            lastGroupManager = null;
        }
        #endregion

        #region Properties
        public static readonly DependencyProperty OrderOnPageProperty =
            DependencyProperty.Register(
                                "OrderOnPage",
                                typeof(int),
                                typeof(ExtendedRichTextBox),
                                new PropertyMetadata(-1));

        public int OrderOnPage
        {
            get { return (int)GetValue(OrderOnPageProperty); }
            set { SetValue(OrderOnPageProperty, value); }
        }
        #endregion


        /// <summary>
        /// Used only by a box without a group manager; grouped boxes track this flag on the
        /// manager.
        /// </summary>
        internal Boolean WasMouseDown = false;
        TextPointer tpSelectionStart = null;
        TextPointer tpSelectionEnd = null;


        /// <summary>
        /// inicjuje kontrolkę.
        /// jak istnieje manager grupujący to dodaż tą kontrolkę jako ostatnią do grupowania.
        /// Przypisuje też event handlery do odpowiednich zdarzeń.
        /// </summary>
        public ExtendedRichTextBox() : base()
        {

            if (lastGroupManager != null)
            {
                groupManager = lastGroupManager;
                // The returned order is later used as an index into allObject, so it must equal
                // the box's position there.
                OrderOnPage = groupManager.AddToAllObject(this);

                
            }
            LostFocus += ExtendedRichTextBox_LostFocus;
            // handledEventsToo is true, so these handlers still run after RichTextBox marks mouse
            // events handled.
            AddHandler(RichTextBox.MouseLeaveEvent, new MouseEventHandler(ExtendedRichTextBox_MouseLeave), true);
            AddHandler(RichTextBox.MouseMoveEvent, new MouseEventHandler(ExtendedRichTextBox_MouseMove), true);
            AddHandler(RichTextBox.MouseEnterEvent, new MouseEventHandler(ExtendedRichTextBox_MouseEnter), true);
            AddHandler(RichTextBox.PreviewMouseDownEvent, new MouseButtonEventHandler(ExtendedRichTextBox_PreviewMouseDown), true);
            AddHandler(RichTextBox.MouseDownEvent, new MouseButtonEventHandler(ExtendedRichTextBox_MouseDown), true);
            AddHandler(RichTextBox.MouseUpEvent, new MouseButtonEventHandler(ExtendedRichTextBox_MouseUp), true);
            
        }

        /// <summary>
        /// This constructor skips group registration and all the handlers, so boxes built this way
        /// do not take part in cross-box selection.
        /// </summary>
        public ExtendedRichTextBox(FlowDocument document) : base(document) { }


        /// <summary>
        /// mouse button down in text area 
        /// obsługiwane jest w klasie Mouse, także nie musimy nic cofać - i tak po tym będzie mouserBlockDown.
        /// informacja o stanie mousa przekazywana jest do managera, jeżeli istnieje.
        /// </summary>
        private void ExtendedRichTextBox_PreviewMouseDown(object sender, MouseEventArgs e)
        {
            
        }

    
        /// <summary>
        /// On mouse down inside the RichTextBox, capture the mouse. The text is
        /// selected according to the position of the pointer when the mouse button
        /// was released.
        /// </summary>
        private void ExtendedRichTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ExtendedRichTextBox_MouseDown_subFun(sender, e);
        }

        /// <summary>
        /// wykonywane dwukrotnie podczas wejścia na kontrolkę, jeżeli wchodzimy z kontrolki bez aktywnością i została zwolniona na nim 
        /// </summary>
        private void ExtendedRichTextBox_MouseDown_subFun(object sender, MouseEventArgs e)
        {
            var senderTB = sender as ExtendedRichTextBox;
            if (senderTB != null)
            {
                if (senderTB.groupManager != null)
                {
                    senderTB.groupManager.WasMouseDown = true;
                    // A new press clears every selection in the group and makes this box the
                    // first, and anchor, of the selection order.
                    senderTB.groupManager.DeselectAll();
                    senderTB.groupManager.AddToSelectionOrder(senderTB);
                    senderTB.groupManager.selectionStartObjectOrder = senderTB.OrderOnPage;
                }
                else
                {
                    senderTB.WasMouseDown = true;
                    
                }
                // The anchor position is stored on the instance whose handler runs; the handlers
                // are attached per instance, so that is the sender itself.
                tpSelectionStart = senderTB.GetPositionFromPoint(e.GetPosition(senderTB), true);

            }

        }


        // Нужно запомнить в какой обджект закончили выделять текст.
        private void ExtendedRichTextBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var senderTB = sender as ExtendedRichTextBox;
            if(senderTB != null && senderTB.groupManager != null )
            {
                senderTB.groupManager.selectionStartObjectOrder = -1;
                senderTB.groupManager.WasMouseDown = false;
            }
        }

        /// <summary>
        /// jeżeli mouser jest wciśnięty, a my wchodzimy do innego obiektu, to umożliwiamy złapanie tego samego kursoru tutaj.
        /// </summary>
        private void ExtendedRichTextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            var senderTB = sender as ExtendedRichTextBox;
            if (senderTB != null && senderTB.groupManager != null &&  Mouse.LeftButton == MouseButtonState.Pressed)
            {
                
                // A drag that started outside the group and entered with the button held is
                // treated as a press in this box.
                if (!senderTB.groupManager.WasMouseDown)
                {    

                    senderTB.ExtendedRichTextBox_MouseDown_subFun(sender, e);
                    
                }


                // True when this box was already in the selection order, meaning the drag moved
                // back over it; the selection order was then cut after it.
                Boolean wasNowIgnoreObjectsClear = senderTB.doDeselectAndActualizeState();
                // tutaj nowa kontrola - szukanie objektow których można było pominąć.
                ExtendedRichTextBox currObj = (ExtendedRichTextBox)sender;
                if (wasNowIgnoreObjectsClear == false)
                {
                    // Boxes skipped by a fast drag are filled in. For example, last 2 and current
                    // 5 fully select boxes 3 and 4, in order.
                    int diff = currObj.OrderOnPage - senderTB.groupManager.lastEnteredObject.OrderOnPage;
                    if (diff > 1)
                    {
                        senderTB.groupManager.lastEnteredObject.tpSelectionEnd = senderTB.groupManager.lastEnteredObject.Document.ContentEnd;
                        senderTB.groupManager.lastEnteredObject.doSelection();

                        int fromId = senderTB.groupManager.lastEnteredObject.OrderOnPage + 1;
                        int toId = currObj.OrderOnPage;
                        ExtendedRichTextBox eRTBCurr = null;

                        for (int i = fromId; i < toId; i++)
                        {
                            eRTBCurr = senderTB.groupManager.allObject[i];
                            eRTBCurr.tpSelectionStart = eRTBCurr.Document.ContentStart;
                            eRTBCurr.tpSelectionEnd = eRTBCurr.Document.ContentEnd;
                            eRTBCurr.doSelection();
                            senderTB.groupManager.AddToSelectionOrder(eRTBCurr);
                        }
                        senderTB.groupManager.lastEnteredObject = eRTBCurr;
                    }else if (diff < -1)
                    {
                        senderTB.groupManager.lastEnteredObject.tpSelectionEnd = senderTB.groupManager.lastEnteredObject.Document.ContentStart;
                        senderTB.groupManager.lastEnteredObject.doSelection();

                        int fromId = senderTB.groupManager.lastEnteredObject.OrderOnPage - 1;
                        int toId = currObj.OrderOnPage;
                        ExtendedRichTextBox eRTBCurr = null;

                        for (int i = fromId; i > toId; i--)
                        {

                            eRTBCurr = senderTB.groupManager.allObject[i];
                            eRTBCurr.tpSelectionStart = eRTBCurr.Document.ContentEnd;
                            eRTBCurr.tpSelectionEnd = eRTBCurr.Document.ContentStart;
                            eRTBCurr.doSelection();
                            senderTB.groupManager.AddToSelectionOrder(eRTBCurr);

                        }
                        senderTB.groupManager.lastEnteredObject = eRTBCurr;
                    }

                    senderTB.groupManager.AddToSelectionOrder((ExtendedRichTextBox)sender);
                }

                // The direction relative to the anchor box decides the fixed end: a box after the
                // anchor is selected from its content start, a box before it from its content end.
                if (currObj.OrderOnPage > senderTB.groupManager.selectionStartObjectOrder)
                {
                    tpSelectionStart = ((ExtendedRichTextBox)sender).Document.ContentStart;
                    if(senderTB.groupManager.lastEnteredObject != null && !wasNowIgnoreObjectsClear)
                    {
                        senderTB.groupManager.lastEnteredObject.tpSelectionEnd = senderTB.groupManager.lastEnteredObject.Document.ContentEnd;
                        senderTB.groupManager.lastEnteredObject.doSelection();
                    }
                }
                else if(currObj.OrderOnPage < senderTB.groupManager.selectionStartObjectOrder)
                {
                    tpSelectionStart = ((ExtendedRichTextBox)sender).Document.ContentEnd;
                    if (senderTB.groupManager.lastEnteredObject != null && !wasNowIgnoreObjectsClear)
                    {
                        senderTB.groupManager.lastEnteredObject.tpSelectionEnd = senderTB.groupManager.lastEnteredObject.Document.ContentStart;
                        senderTB.groupManager.lastEnteredObject.doSelection();
                    }
                }
                
                // The moving end follows the pointer inside the entered box.
                if(tpSelectionStart != null)
                {
                    tpSelectionEnd = senderTB.GetPositionFromPoint(e.GetPosition(currObj), true);
                    currObj.doSelection();
                }
            }
        }


        /// <summary>
        /// Leaves the selection untouched while either end is unset, and focuses the box so the
        /// selection stays visible.
        /// </summary>
        private void doSelection() {
            if (tpSelectionStart == null)
            {
                System.Console.WriteLine("....................................DO SELECTION  ERROR.     START..................................................");
                return;
            }
            if (tpSelectionEnd == null)
            {
                System.Console.WriteLine("....................................DO SELECTION  ERROR.     END..................................................");
                return;
            }
            this.Selection.Select(tpSelectionStart, tpSelectionEnd);
            this.Focus();
        }

        public void Deselect()
        {
            tpSelectionStart = null;
            tpSelectionEnd = null;
            // Collapses the selection to the start of the document.
            this.Selection.Select(this.Document.ContentStart, this.Document.ContentStart);
            this.Focus();
        }

        /// <summary>
        /// 1) sprawdza czy kontrolka jest na braku w liście i jeżeli tak to robi prawie wszystko
        /// 1.1) dokonuje deselect wszystkich objektów dalej niż w selectionOrder
        /// 1.2) usuwa wszystkie zbędne od tej kontrolki dalej
        /// 2) jeżeli kontrolki nie ma w spisie robi deselect etc wszyskie są gdzieś we środku wybranych od początkowego zaznaczenia
        /// 2.1) deselect wszystkie kontrolki, bez niego
        /// 2.1.2) jeżeli ten obiekt byl poprzedni to deselectl
        /// 
        /// </summary>
        private Boolean doDeselectAndActualizeState()
        {
            if (groupManager != null)
            {
                
                // 1) sprawdza czy kontrolka jest na braku w liście i jeżeli tak to robi prawie wszystko
                Boolean exist = false;
                int i = 0;
                // Finds this box in the selection order and makes the box before it the last
                // entered one.
                for (; i < groupManager.selectionOrder.Count; i++)
                {
                    if (groupManager.selectionOrder[i] == this)
                    {
                        
                        exist = true;
                        if (i > 0)
                        {
                            groupManager.lastEnteredObject = groupManager.selectionOrder[i-1];
                        }
                        else
                        {
                            groupManager.lastEnteredObject = null;
                        }
                        break;
                    }
                }
                if (exist)
                {
                    //  dokonuje deselect wszystkich objektów dalej niż w selectionOrder
                    for (int j = groupManager.selectionOrder.Count - 1; j > i; j--)
                    {
                        groupManager.selectionOrder[j].Deselect();
                        groupManager.selectionOrder.RemoveAt(j);
                    }
                }
                else
                {
                    // 2) jeżeli kontrolki nie ma w spisie robi deselect etc wszyskie są gdzieś we środku wybranych od początkowego zaznaczenia

                    int compareOrder1 = groupManager.selectionOrder[0].OrderOnPage;
                    int compareOrder2 = groupManager.selectionOrder[groupManager.selectionOrder.Count - 1].OrderOnPage;
                    int compareOrder3 = OrderOnPage;
                    //  2.1) deselect wszystkie kontrolki, bez niego
                    //  2.1.2) jeżeli ten obiekt byl poprzedni to deselectl
                    if ((compareOrder1 < compareOrder2 && compareOrder1 > compareOrder3) || (compareOrder1 > compareOrder2 && compareOrder2 < compareOrder3))
                    {

                        for (int j = groupManager.selectionOrder.Count - 1; j > 0; j--)
                        {
                            groupManager.selectionOrder[j].Deselect();
                        }
                        groupManager.selectionOrder.RemoveRange(1, groupManager.selectionOrder.Count - 1);
                        groupManager.lastEnteredObject = groupManager.selectionOrder[0];
                        exist = false;
                    }
                }
                return exist;
            }
            return false;
        }

        /// <summary>
        /// przejście z jednego obiektu do drugiego więc ten który opuściliśmy trzeba zapamętać jako ostatni.
        /// </summary>
        private void ExtendedRichTextBox_MouseLeave(object sender, MouseEventArgs e)
        {
            var senderTB = sender as ExtendedRichTextBox;
            if(senderTB != null && senderTB.groupManager != null )
            {
                // Stored so the next MouseEnter can tell which boxes the drag skipped.
                senderTB.groupManager.lastEnteredObject = (ExtendedRichTextBox)sender;
            } 
        }

        private int FindIdOfParentChildren(FrameworkElement fe) {
            Panel pnl = fe.Parent as Panel;
            if (pnl != null)
            {
                for (int i = 0; i < pnl.Children.Count; i++)
                {
                    if (pnl.Children[i] == fe)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// jeżeli mouser zwolniony to zawsze wyzeruj element capture.
        /// update tpSelectionEnd now wykonywane jest zawsze.
        /// prawdopodobnie może być używane w kliku miejscach
        /// </summary>
        private void ExtendedRichTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            var senderTB = sender as ExtendedRichTextBox;
            if (senderTB != null)
            {
                // jeżeli mouser zwolniony to zawsze wyzeruj element capture
                IInputElement cap = Mouse.Captured;
                // Mouse capture held by a box is released, so other boxes receive MouseEnter and
                // MouseMove during a drag.
                if (cap != null){
                    if (cap is ExtendedRichTextBox)
                    {
                        Mouse.Capture(null);
                    }
                }

                // update tpSelectionEnd now wykonywane jest zawsze.
                // prawdopodobnie może być używane w kliku miejscach
                if (tpSelectionStart != null && 
                    Mouse.LeftButton == MouseButtonState.Pressed  && 
                    sender is System.Windows.IInputElement && sender is System.Windows.Controls.RichTextBox)
                {
                    // Extends the selection to the pointer while the button is held in a box that
                    // has an anchor.
                    tpSelectionEnd = senderTB.GetPositionFromPoint(e.GetPosition(senderTB), true);
                    senderTB.doSelection();
                }
            }
        }

        /// <summary>
        /// if lost focus wyłącz to, nie zaginiaj, tylko widzimy tylko na 2 kliki, 
        /// </summary>
        private void ExtendedRichTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Marked handled so the lost-focus event stops bubbling to ancestors.
            e.Handled = true;
        }

        private void ExtendedRichTextBox_EventWatcher(object sender, RoutedEventArgs e)
        {
            if(e.OriginalSource is ExtendedRichTextBox)
                Console.WriteLine(e.OriginalSource + "=>" + e.RoutedEvent + " | " + ((ExtendedRichTextBox)sender).Name);
        }
    }


}
