namespace Jalrinor.Datas.Sqlites.Orm
{
    /// <summary>
    /// A row of a table, known by its primary key.
    /// </summary>
    public interface IDataItem<TKey>
    {
        TKey DataId { get; }
    }
}
