using System;

namespace Jalrinor.Tasks {
    /// <summary>
    /// A step of work: chained to the tasks before and after it, nested in a parent, looks values up along that chain.
    /// </summary>
    public interface ITask {
        ITask Last { get; set; }
        ITask Next { get; set; }
        ITask Parent { get; set; }

        T Get<T>(string key);

        void Proccess(Action<ITask> onStart, Action<ITask> onFinish);
    }
}
