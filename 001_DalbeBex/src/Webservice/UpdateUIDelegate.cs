/*
 * Generic void callback that receives a ui object of type T and a value of type D.
 */
namespace DalbeBex.Webservice
{
    public delegate void UpdateUIDelegate<T, D>(T ui, D value);
}
