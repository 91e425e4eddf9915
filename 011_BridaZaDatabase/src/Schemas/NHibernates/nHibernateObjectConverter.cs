/*
 * Flattens an object graph into a DataSet with one DataTable per type name, one column per scalar
 * property and one row per visited object. Proxies are unwrapped to their base type. Properties
 * whose type already has a table are skipped. Enumerable non-string properties are not stored;
 * their items are converted recursively. The shared expanded set stops objects that point back at
 * each other from looping.
 */
using NHibernate.Proxy;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace BridaZa.Database.Schemas.NHibernates
{
	public class nHibernateObjectConverter
	{
		public DataSet ConvertToDataSet<T>( T data )
		{
			DataSet dataSet = new DataSet();
			dataSet.BeginInit();
			// The set compares by reference, so two distinct objects that are Equal each get their
			// collections walked once.
			CreateTable<T>( data, dataSet, new HashSet<object>( ReferenceEqualityComparer.Instance ) );
			dataSet.EndInit();
			return dataSet;
		}

		private static void CreateTable<T>( T data, DataSet dataSet, HashSet<object> expanded )
		{
			Type dataType = typeof( INHibernateProxy ).IsAssignableFrom( data.GetType() ) ?
				data.GetType().BaseType :
				data.GetType();

			// True when the table does not exist yet, which means this call creates it.
			bool tableCreated = !dataSet.Tables.Contains( dataType.Name );
			// Each entity's collections are walked once, so entities that point back at each other end.
			bool firstVisit = expanded.Add( data );
			if( tableCreated )
			{
				DataTable dataTable = new DataTable( dataType.Name );
				dataSet.Tables.Add( dataTable );

				foreach( PropertyInfo info in dataType.GetProperties() )
				{
					Console.WriteLine( "      " + info.Name );

					if( dataSet.Tables.Contains( info.PropertyType.Name ) ) continue;

					if( typeof( IEnumerable ).IsAssignableFrom( info.PropertyType )
						&& !typeof( string ).IsAssignableFrom( info.PropertyType ) )
					{
						
						foreach( object singleValue in ( IEnumerable )info.GetValue( data, null ) )
						{
							CreateTable<object>( singleValue, dataSet, expanded );
						}

						continue;
					}

					if( info.PropertyType.IsGenericType &&
						info.PropertyType.GetGenericTypeDefinition() == typeof( Nullable<> ) )
					{
						// A Nullable<T> property gets a column of type T that accepts DBNull.
						dataTable.Columns.Add( new DataColumn( info.Name, info.PropertyType.GetGenericArguments()[0] ) { AllowDBNull = true } );
					}
					else
					{
						dataTable.Columns.Add( new DataColumn( info.Name, info.PropertyType ) );
					}
				}
			}
			DataTable dtToUpdate = dataSet.Tables[dataType.Name];
			DataRow dataRow = dtToUpdate.NewRow();
			foreach( PropertyInfo info in dataType.GetProperties() )
			{
				if( dataSet.Tables.Contains( info.PropertyType.Name ) ) continue;
				if( typeof( IEnumerable ).IsAssignableFrom( info.PropertyType )
					&& !typeof( string ).IsAssignableFrom( info.PropertyType ) )
				{
					// For a new table, the column pass above already walked the collections. So
					// here they are walked only when the table already existed and this object is
					// seen for the first time.
					if( !tableCreated && firstVisit )
					{
						foreach( object singleValue in ( IEnumerable )info.GetValue( data, null ) )
						{
							CreateTable<object>( singleValue, dataSet, expanded );
						}
					}
					continue;
				}

				// A null value is stored as DBNull.
				dataRow[info.Name] = info.GetValue( data ) ?? DBNull.Value;
			}
			dtToUpdate.Rows.Add( dataRow );
		}
	}
}
