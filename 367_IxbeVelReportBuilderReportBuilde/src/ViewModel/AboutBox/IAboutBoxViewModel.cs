/*
 * Adds no members of its own: the about box view model is a dialog view model that the DI
 * container can resolve.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.AboutBox
{
    public interface IAboutBoxViewModel : IDialogViewModel, IDependency
    {

    }
}
