using System.Collections.Generic;
using System.Collections;

namespace DalbeBex.Collections;

/// <summary>
/// A Generic List or any IEnuemrable with Data, item based sequence, to sotre SelecteItem property to be used inside others classes
/// </summary>
/// <typeparam name="T"></typeparam>
/// <remarks>
/// IList<typeparamref name="T"/>, <see cref="IEnumerable"/>
/// </remarks>
public interface IEnumerableWithSelectedItem<T>: IEnumerable<T>
{
  /// <summary>
  /// Property to store the <typeparamref name="T"/> SelectedItem 
  /// </summary>
  T SelectedItem { get; }
}
