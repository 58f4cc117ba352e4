namespace Jalrinor.Tasks {
    /// <summary>
    /// Registered with the TaskManager: sees each task first; a task it handles (true) is not run by the manager.
    /// </summary>
    public interface ITaskHandler {
        bool Handle(ITask task);
    }
}
