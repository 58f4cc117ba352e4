/*
 * Applies a value operator to items chosen by their camp relative to a source item, as a task.
 * Before Operate is called on each chosen item, its Target is set to the source. When no list is
 * given at construction, the list stored under TaskKey.ITEMS is used.
 */
using System.Collections.Generic;
using Jalrinor.Tasks;

public class ValueOperatorTask : AbsNormalTask
{
    public enum SourceType
    {
        Self,
        SelfCamp,
        OtherCamp,
        AllCamp
    }

    public AbsOperator valueOperator;
    public SourceType sourceType;
    public AbsItem source;
    public List<AbsItem> items;

    public ValueOperatorTask(AbsOperator valueOperator, SourceType sourceType, AbsItem source)
    {
        this.valueOperator = valueOperator;
        this.sourceType = sourceType;
        this.source = source;
    }

    public ValueOperatorTask(AbsOperator valueOperator, SourceType sourceType, AbsItem source, List<AbsItem> items)
    {
        this.valueOperator = valueOperator;
        this.sourceType = sourceType;
        this.source = source;
        this.items = items;
    }

    public override void OnProccess()
    {
        // The shared list is fetched even in Self mode, which does not read it.
        if (items == null)
        {
            items = Get<List<AbsItem>>(TaskKey.ITEMS);
        }

        switch (sourceType)
        {
            case SourceType.Self:
                // Self mode operates only on the source, which becomes its own target.
                source.Target = source;
                valueOperator.Operate(source);
                break;
            case SourceType.SelfCamp:
                // Camp modes compare against source.camp. The source passes the SelfCamp filter
                // whenever it is in the list, and AllCamp applies to every item without a filter.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].camp == source.camp)
                    {
                        var item = items[i];
                        item.Target = source;
                        valueOperator.Operate(item);
                    }
                }
                break;
            case SourceType.OtherCamp:
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].camp != source.camp)
                    {
                        var item = items[i];
                        item.Target = source;
                        valueOperator.Operate(item);
                    }
                }
                break;
            case SourceType.AllCamp:
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    item.Target = source;
                    valueOperator.Operate(item);
                }
                break;
        }
    }
}
