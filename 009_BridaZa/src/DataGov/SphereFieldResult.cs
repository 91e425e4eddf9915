/*
 * Holds a sphere's state together with its abilities keyed by string. The dictionary is created
 * empty, and outside code can change its contents but cannot replace it.
 */
using System.Collections.Generic;
using BridaZa.DataGov.KORP.Elementy;
using BridaZa.DataGov.KORP.Elementy.Constans;
using System.Windows.Controls;
using BridaZa.ElementySystemu;
using CSharpClasses.Common;
using BridaZa.MainContentGov.Badania;
using BridaZa.Resources.Lang;
using System.Windows;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov
{
	public class SphereFieldResult
	{
		public KORP_SphereState State;
		public Dictionary<string, KorpAbility> Elements { get; private set; }

		public SphereFieldResult()
		{
			Elements = new Dictionary<string, KorpAbility>();
		}
	}
}
