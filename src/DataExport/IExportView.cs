/*
 * Callbacks for an export: its start, percentage progress and its finishing MyError.
 */
namespace DaqCentral.DataExport
{
    internal interface IExportView
    {
        void ExportDone(MyError error);
        void ExportStarting();
        void SetProgress(int progressPercentage);
    }
}
