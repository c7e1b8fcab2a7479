/*
 * Report element edited in place: BeginEdit and EndEdit bracket an edit, IsEditing reports it, and
 * SettingsEdited passes on the edited settings.
 */
using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleInlineEditingReportElement : IReportElement
    {
        event Action<ReportElementSettingsVO> SettingsEdited;

        bool IsEditing { get; }

        void BeginEdit();

        void EndEdit();
    }
}
