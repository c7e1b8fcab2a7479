using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.CodeContract;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox
{
    [ContractClass(typeof(IAboutBoxViewModelContract))]
    public interface IAboutBoxViewModel : IDialogViewModel, IDependency
    {

    }
}
