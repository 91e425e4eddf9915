/*
 * Defines one kind of study that makes its own card objects, adds an extra O card after the P
 * card, and builds a blank-print tree of its card templates. CreateNewCard maps each card type to
 * a card class. CreatePrimaryCard extends the base card list with the O card. The state and view
 * overrides adjust which cards are enabled. FillCardForEmptyPrint is static: it builds tree nodes
 * from an embedded age file and fixed letter ranges, registers each one with the tree manager, and
 * returns them in that same order.
 */
using BridaZa.Documents;
using BridaZa.Documents.Features.Trees;
using BridaZa.Documents.General;
using BridaZa.Documents.Studies.General;
using BridaZa.Documents.Studies.General.Cards;
using BridaZa.Stuff.General.Documents;
using BridaZa.Stuff.Services;
using BridaZa.Stuff.Services.Documents;
using DalbeBex.Common.Interfaces;
using DalbeBex.Content.DockWindows.Interface;
using DalbeBex.Diagnostic;
using DalbeBex.Resources.Lang.TextDict;
using DalbeBex.Unrelated.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows;
using BridaZa.DataGov.General.Study.Cards;
using BridaZa.DataGov.KORP;
using BridaZa.DataGov.General;
using BridaZa.DataGov.General.Study;
using System.Windows.Controls;

namespace BridaZa.DataGov
{
	public class BadanieKORP : BridaZa.DataGov.General.Study.BadanieAC
	{
		/// <summary>
		/// TypeA and TypeC share one card class, which receives the type so it can tell them apart.
		/// Any other value is logged and yields null, so callers must handle a null card.
		/// </summary>
		public override BridaZa.Documents.General.KartaBadania CreateNewCard(StudyCardTypes type) {
			switch (type) {
				case StudyCardTypes.TypeA:
				case StudyCardTypes.TypeC:
				return new KartaBadaniaKartaAC(this, type);

				case StudyCardTypes.TypeW:
				return new KartaBadaniaKartaW(this);
				case StudyCardTypes.TypeP:
				return new KartaBadaniaKORPP(this);

				case StudyCardTypes.TypeD:
				return new KartaBadaniaKartaD(this);
				case StudyCardTypes.TypePD:
				return new KartaBadaniaKORPPD(this);

				case StudyCardTypes.TypePreXX:
				return new KartaBadaniaKartaPreXX(this);
				default:
				LogFile.Report(TraceEventType.Error, 0, "Badanie {0} nie obsługuje dantych typu {1}.".FormatWith(TypBadania, type));
				return null;
			}
		}
		/// <summary>
		/// Makes the O card outside the switch, so CreateNewCard never returns it.
		/// </summary>
		public BridaZa.Documents.General.KartaBadania CreateNewCardO() {
			return new KartaBadaniaKORPO(this);
		}

		/// <summary>
		/// The constructor adds no logic of its own; it passes the fixed layout arguments and the
		/// open mode straight to the base.
		/// </summary>
		public BadanieKORP(BridaZa.Stuff.Services.IBridaZaWindow mainWindow, BridaZa.Stuff.General.Documents.DocumentOpenMode OpenInReadOnly = DocumentOpenMode.Enabled, int? idBadania = null)
			  : base(mainWindow, 3, new GridLength(32), OpenInReadOnly, idBadania) {

		}

		public static IEnumerable<ITreeDataBase> FillCardForEmptyPrint(IDockWindowWithInnerWindow dockWindow, Func<IDockWindowWithInnerWindow, ITreeDataBase, IDocumentActionButtonActions> actions, ITreeRootManager manager, ITreeDataBase parent) {
			// The age file stream is disposed when the block ends, but the collection is fully
			// loaded before that and all tree building stays inside the block.
			using (var dcoumentVersionAge = DocumentVersions.StreamFromResource(DocumentVersions.GetPathForAgeFile(DocumentType.KORP, -2), typeof(BadanieKORP))) {
				var tree = KDocuments.BridaZa.Schema.DocumentCollection.AgeCollection.Load(dcoumentVersionAge);
				List<ITreeDataBase> trees = new List<ITreeDataBase>();
				trees.Add(new TreeDocumentTypeDocumentKartaWywiadViewModel(dockWindow, parent, actions, DocumentType.KORP));

				// Group nodes are created and added before their children, so each child gets an
				// existing parent and the list keeps parent-before-child order.
				var treeA = new TreeDocumentTypeCardGroupType(parent, "{0}-A".Custom(DocumentType.KORP.Name), null);
				trees.Add(treeA);
				foreach (var item in tree.Ages) {
					trees.Add(
						new TreeDocumentTypeDocumentViewModel(dockWindow, treeA, actions, DocumentType.KORP, item, "A", "{0}-A".Custom(DocumentType.KORP.Name), item.AgeName)
						);
				}

				var treeB1 = new TreeDocumentTypeCardGroupType(parent, "{0}-B".Custom(DocumentType.KORP.Name), null);
				trees.Add(treeB1);
				// Convert.ToChar(65 + i) gives 'A' for i = 0 and 'F' for i = 5, so B1 gets six
				// entries, A to F, all under the B group.
				for (int i = 0; i < 6; i++) {
					trees.Add(
						new TreeDocumentTypeDocumentViewModel(dockWindow, treeB1, actions, DocumentType.KORP, "B1/{0}".Custom(Convert.ToChar(65 + i)), "{0}-B1/{1}".Custom(DocumentType.KORP.Name, Convert.ToChar(65 + i)), LanguageDict.GetText("txtkorpB1-35msc").ToLower())
					);
				}

				// Seven iterations give B2/A through B2/G, placed under the same group node as B1.
				for (int i = 0; i < 7; i++) {
					trees.Add(
						new TreeDocumentTypeDocumentViewModel(dockWindow, treeB1, actions, DocumentType.KORP, "B2/{0}".Custom(Convert.ToChar(65 + i)), "{0}-B2/{1}".Custom(DocumentType.KORP.Name, Convert.ToChar(65 + i)), LanguageDict.GetText("txtkorpB3-9rz").ToLower())
					);
				}

				trees.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KORP, "P", "{0}-P".Custom(DocumentType.KORP.Name)));

				trees.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KORP, "O", "{0}-O".Custom(DocumentType.KORP.Name)));

				trees.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KORP, "PRE-P", "{0}-PRE-P".Custom(DocumentType.KORP.Name)));


				var treePre = new TreeDocumentTypeCardGroupType(parent, "{0}-PRE".Custom(DocumentType.KORP.Name), null);
				trees.Add(treePre);
				// The PRE group gets one child per letter from 'A' to 'F', six in all.
				for (char item = 'A'; item <= 'F'; item++) {
					trees.Add(
					new TreeDocumentTypeDocumentViewModel(dockWindow, treePre, actions, DocumentType.KORP, "PRE-{0}".Custom(item), "{0}-PRE-{1}".Custom(DocumentType.KORP.Name, item))
					);
				}

				trees.Add(new TreeDocumentTypeDocumentViewModel(dockWindow, parent, actions, DocumentType.KORP, "extension", "{0} - {1}".Custom(DocumentType.KORP.Name, LanguageDict.GetText("txtExntesionCard"))));

				// Each node is registered with the manager in list order, and the same list is
				// returned to the caller.
				foreach (ITreeDataBase tree1 in trees) {
					manager.AddTreeData(tree1);
				}
				return trees;
			}
		}



		public override DocumentType TypBadania => DocumentType.KORP;
		internal BridaZa.DataGov.KORP.KartaBadaniaKORPO KartaKORPO;

		internal override void CreatePrimaryCard() {
			base.CreatePrimaryCard();

			// IndexOf returns -1 when KartaP is missing, and Math.Min keeps -1 there, so the pos
			// >= 0 check skips the insert.
			int pos = Math.Min(_listKartyBadania.IndexOf(KartaP), _listKartyBadania.Count);
			if (pos >= 0) {
				// Inserting after KartaP's index puts the O card directly after the P card, so
				// KartaKORPO stays null whenever KartaP is absent.
				_listKartyBadania.Insert(pos + 1, KartaKORPO = new BridaZa.DataGov.KORP.KartaBadaniaKORPO(this));
			}
		}

		public override DataRowView CreateNewBadanieRow(long? idPatient) {
			DataRowView rowView = base.CreateNewBadanieRow(idPatient);
			// Runs after the base has created the row.
			UpdateCurrentPrzedzialWiekowy();
			return rowView;
		}

		public override bool HasTherapyProgram() => true;

		public override BridaZa.Stuff.General.Documents.DocumentOpenStatus GetKartaBadaniaState(BridaZa.Documents.General.KartaBadania kb) {
			BridaZa.Stuff.General.Documents.DocumentOpenStatus retVal = base.GetKartaBadaniaState(kb);
			// Overrides whatever state the base chose for the approval card and always returns
			// Enabled for it.
			if (kb == _kartaZatwierdzanie) {
				retVal = BridaZa.Stuff.General.Documents.DocumentOpenStatus.Enabled;
			}
			return retVal;
		}

		public override void UpdateViewControls() {
			// Every card except required-data cards is enabled only when a patient ID is set.
			bool clonePatientID = PatientID.HasValue;
			foreach (var kb in _listKartyBadania) {
				// Required-data cards are skipped, so they keep their current Enabled value.
				if (kb is BridaZa.Documents.Studies.General.Cards.KartaBadaniaDaneWymagane) continue;
				kb.Enabled = clonePatientID;
			}
			// The base update runs last and sees the Enabled flags already set here.
			base.UpdateViewControls();
		}

	}
}
