/*
 * Data that reports validation errors through INotifyDataErrorInfo and exposes its validator
 * helper.
 */
using DalbeBex.MVVM.Validator;
using System.ComponentModel;

namespace BridaZa.Stuff.Providers.Database
{
    public interface IValidationTransferData : INotifyDataErrorInfo
    {
        IValidatorHelper Validator { get; }
    }
}
