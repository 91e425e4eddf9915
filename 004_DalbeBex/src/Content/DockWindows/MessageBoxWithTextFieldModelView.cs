using System.Windows;

namespace DalbeBex.Content.DockWindows {
	/// <summary>
	/// A message box that also asks for a text (for example the reason of a deletion): the text is
	/// labelled by TextForDescription, and while NeedFillDescription is set, Yes and OK stay
	/// disabled until a text is written.
	/// </summary>
	public class MessageBoxWithTextFieldModelView : MessageBoxVM {
		private string textForDescription;
		public string TextForDescription { get => textForDescription; set => SetProperty(ref textForDescription, value); }

		private bool needFillDescription;
		public bool NeedFillDescription { get => needFillDescription; set { SetProperty(ref needFillDescription, value); RefreshButtons(); } }

		private string description;
		public string Description { get => description; set { SetProperty(ref description, value); RefreshButtons(); } }

		public MessageBoxWithTextFieldModelView(string text, string caption, MessageBoxButton button) : base(text, caption, button) { }

		protected override bool CanButtonExecute(MessageBoxResult sender) {
			if (NeedFillDescription && (sender == MessageBoxResult.Yes || sender == MessageBoxResult.OK))
				return !string.IsNullOrWhiteSpace(Description);
			return base.CanButtonExecute(sender);
		}

		private void RefreshButtons() {
			ButtonCommandYes?.RaiseCanExecuteChanged();
			ButtonCommandOK?.RaiseCanExecuteChanged();
		}
	}
}
