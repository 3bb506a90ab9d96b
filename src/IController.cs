/*
 * Contracts for a controller that runs ICommand objects, switches views, starts and stops work on
 * a drive, and loads or saves by filename.
 */
namespace DiskSlicer
{
    interface ICommand
    {
        void Execute();
    }

    interface IController
    {
        void RunCommand(ICommand command);
        void SetCurrentView(ViewType viewType);

        bool ShowFreeSpace { get; set; }
        DisplayOptionStruct DisplayOptions { get; set; }
        void Start(string drive);
        void Stop();
        bool Load(string filename);
        bool Save(string filename);
    }
}
