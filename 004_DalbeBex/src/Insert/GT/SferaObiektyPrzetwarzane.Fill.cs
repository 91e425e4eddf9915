/*
 * Fills fixed slots of one shared object array from document wrappers, each method writing its own
 * slot range so the three can fill one array without overwriting each other. Slots 0–1 hold the
 * start document's type and object, 2–4 a customer order's original number, type and object, and
 * 5–6 an invoice's type and object, so the array needs at least seven elements.
 */
using System;
using System.Windows;
using DalbeBex.Insert.GT.BLL;
using DalbeBex.Insert.GT.Helpers.Types;
using DalbeBex.Insert.GT.Presenters;
using DalbeBex.Insert.GT.Data;
using DalbeBex.Insert.GT.Model.Core;
using DalbeBex.Insert.GT.Data.COMWrappers;
using DalbeBex.Insert.GT.Model.DatabaseServices;
using DalbeBex.Insert.GT.Model.NatuRa;
using DalbeBex.Insert.GT.Model.LicenseControl;
using DalbeBex.Insert.GT.Helpers;
using DalbeBex.Insert.GT.WebServicesConnection;
using DalbeBex.Insert.GT.Model;
using DalbeBex.Insert.GT.Views;
using DalbeBex.Insert.GT.Data.COMWrappers.Interfaces;

namespace DalbeBex.Insert.GT
{
	public partial class SferaObiektyPrzetwarzane
	{
		public static readonly string PW_PACK_ID = "Z_dit_pack_id";
		public static readonly string PW_ZGODA_GENEROWANIE = "GenerowanieLicencjiBridaZa";
		public static readonly string PW_CZY_WYGENEROWANO = "WygenerowanoIdLic";
		public static readonly string PW_STATUS_VM = "Status VM";
		public static readonly string PW_LAST_SYNCHRO_STATUS_VM = "Z_LastSynchroStatusVM";
		public static string IDENTYFIKATOR_UWAGI_PREFIX = "[Identyfikatory licencji] ";

		/// <summary>
		/// Only FS and FSd types pass; any other type throws NotImplementedException before the
		/// array is written.
		/// </summary>
		private void fillDocumentsArray_fillArrayFromFaktura(Data.COMWrappers.ISuDokument obj, object[] ret)
		{
			if (((SubiektDokumentEnum)(obj.ObiektId)) != SubiektDokumentEnum.gtaSubiektDokumentFS
				&& ((SubiektDokumentEnum)(obj.ObiektId)) != SubiektDokumentEnum.gtaSubiektDokumentFSd)
				throw new NotImplementedException();
			ret[5] = ((SubiektDokumentEnum)(obj.ObiektId));
			ret[6] = obj;
		}

		private void fillDocumentsArray_fillArrayFromZamowienieKlienta(Data.COMWrappers.ISuDokument obj, object[] ret)
		{
			if (((SubiektDokumentEnum)(obj.ObiektId)) != SubiektDokumentEnum.gtaSubiektDokumentZK)
				throw new NotImplementedException();
			ret[2] = obj?.NumerOryginalny;
			ret[3] = ((SubiektDokumentEnum)(obj.ObiektId));
			ret[4] = obj;
		}

		/// <summary>
		/// Unlike the other two fillers, this one accepts any document type.
		/// </summary>
		private void fillDocumentsArray_fillArrayFromStartObject(Data.COMWrappers.ISuDokument obj, object[] ret)
		{
			ret[0] = ((SubiektDokumentEnum)(obj.ObiektId));
			ret[1] = obj;
		}
	}
}
