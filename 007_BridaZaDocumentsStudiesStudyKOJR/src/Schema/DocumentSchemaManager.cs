/*
 * Holds the spheres loaded for one study; FindSphereBy returns the first sphere whose Type equals
 * the given string, or null if none matches.
 */
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BridaZa.Documents.Studies.StudyKOJR.Schema
{
	public class DocumentSchemaManager
	{
		#region Properties

		public List<Sphere> Spheres { get; private set; } = new List<Sphere>();

		#endregion Properties

		#region Methods

		public Sphere FindSphereBy(string type)
		{
			return Spheres.Find(x => x.Type == type);
		}

		#endregion Methods
	}
}
