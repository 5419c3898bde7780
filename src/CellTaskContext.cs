using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Wraps a CellTask for views and keeps one SourceContext for each resource key. Each source is
/// registered with that resource's context, so the task's production and consumption are counted in
/// the resource totals.
/// </summary>
public class CellTaskContext :Context
{

    public CellTask task;
    public Dictionary<String,SourceContext> Sources;        //Этот список должен соответствовать тому, что описано в task.Prices. 
                                                            // В конструкторе проиходит проверка на то, есть ли каждого из описанных там ресурсов в списке, 
                                                            //и если его нет, то он создаётся.
     private CellContext cell;                              // для работы метода TryToFinishTask

    public CellTaskContext(CellTask t, CellContext _c)
    {
        task = t;
        cell = _c;
        Sources = new Dictionary<string, SourceContext> ();
        // Sources already saved on the task are wrapped first, so a loaded game keeps its existing
        // sources.
        foreach(var s in task.Sources)
        {          
            Sources.Add(s.Key, new SourceContext(s.Value));        
        }
        foreach(var p in Prices)        //Проверяем, все ли ресурсы, необходимые для работы, присутствуют в таблице.
        {
            if(Sources.ContainsKey(p.Key))
            {
                continue;
            }
            // A missing source is also written into task.Sources, so it is saved with the task and
            // found on the next load instead of being created again.
            var sc = SourceContext.Create(task, task.SourceTypeId );
            task.Sources.Add(p.Key, sc.source);
            Sources.Add(p.Key, sc);         
        }

        // Every key in Sources must be a resource known to ResourceContext.ContextForResource.
        // This covers both loaded and newly created sources.
        foreach(var sc in Sources)
        {
            ResourceContext.ContextForResource(sc.Key).AddSource(sc.Value);
        }
    }

    public override Guid ModelID()
    {
        return task.ModelID;
    }

    public bool CancelableWhenEmpty      //!<Может ли быть отменено по нажатию кнопки.
    {
        get
        {
            return task.CancelableWhenEmpty;
        }
        set
        {
            task.CancelableWhenEmpty = value;
            this.NotifySubscribers();
        }
    }

    public bool Endless                 //!<Бесконечна ли работа.
    {
        get
        {
            return task.Endless;
        }
        set
        {
            task.Endless = value;
            this.NotifySubscribers();
        }
    }

    public string CancelEventId  //!<Id события, которое будет запущено при отмене.
    {
        get
        {
            return task.CancelEventId;
        }
        set
        {
            task.CancelEventId = value;
            this.NotifySubscribers();
        }
    }

    public int Capacity                 //!<Вместимость клетки.
    {
        get
        {
            return task.Capacity;
        }
        set
        {
            task.Capacity = value;
            this.NotifySubscribers();
        }
    }

    public int Complexity               //!<Количество продукции необходимое для завершения работы.
    {
        get
        {
            return task.Complexity;
        }
        set
        {
            task.Complexity = value;
            this.NotifySubscribers();
            // Completion is checked through the cell as soon as the value is set, not on the next
            // turn.
            cell.TryToFinishTask();
        }
    }

    public int Progress                 //!<Текущая сделанная продукция.
    {
        get
        {
            return task.Progress;
        }
        set
        {
            task.Progress = value;
            this.NotifySubscribers();
            // As with Complexity, a new Progress value is checked for completion immediately.
            cell.TryToFinishTask();
        }
    }

    public int DeadlineTurn             //!<Ход когда событие должно произойти.
    {
        get
        {
            return task.DeadlineTurn;
        }
        set
        {
            task.DeadlineTurn = value;
            this.NotifySubscribers();
        }
    }

    public string FinalEventId   //!<Id события, которое будет запущено по завершении.
    {
        get
        {
            return task.FinalEventId;
        }
        set
        {
            task.FinalEventId = value;
            this.NotifySubscribers();
        }
    }

    public string FailEventId    //!<Id события, которое будет запущено при провале задачи.
    {
        get
        {
            return task.FailEventId;
        }
        set
        {
            task.FailEventId = value;
            this.NotifySubscribers();
        }
    }

    public string NotEnoughResourcesEventId  //!<Id события, которое будет запущено, если ресурсов недостаточно.
    {
        get
        {
            return task.NotEnoughResourcesEventId;
        }
        set
        {
            task.NotEnoughResourcesEventId = value;
            this.NotifySubscribers();
        }
    }

    public string TaskIconId             //!<Id иконки, отображаемой в поле.
    {
        get
        {
            return task.TaskIconId;
        }
        set
        {
            task.TaskIconId = value;
            this.NotifySubscribers();
        }
    }

    public string TaskBackgroundId       //! Id фоновой карточки на ивенте.
    {
        get
        {
            return task.TaskBackgroundId;
        }
        set
        {
            task.TaskBackgroundId = value;
            this.NotifySubscribers();
        }
    }

    public string TaskIconExtraText      //!<Доп. текст, отображаемый в иконке.
    {
        get
        {
            return task.TaskIconExtraText;
        }
        set
        {
            task.TaskIconExtraText = value;
            this.NotifySubscribers();
        }
    }


	public string WorkerAnimationId {
		get
        {
			return task.WorkerAnimationId;
		}
	}

	public string Description           //!<Описание задачи.
    {
        get
        {
            return task.Description;
        }
        set
        {
            task.Description = value;
            this.NotifySubscribers();
        }
    }

    public Dictionary<String, float> Prices
    {
        get
        {
            this.NotifySubscribers();
            return task.Prices;
        }
        set
        {
            task.Prices = value;
        }
    }

    /// <summary>
    /// Turns per-worker prices into totals. A positive price becomes Production and a negative one
    /// becomes Consumption. For example, a price of -0.5 with 4 workers gives Consumption 2. Every
    /// price key must exist in Sources.
    /// </summary>
    public void UpdateProductivity(int workers)
    {
        foreach (var p in Prices)
        {
            if(p.Value>0)
            {
                Sources[p.Key].Production = p.Value * workers;
            }   else
            {
                Sources[p.Key].Consumption = (-p.Value) * workers;
            }
            // The resource is notified so that views showing its totals refresh.
            ResourceContext.ContextForResource(p.Key).NotifySubscribers();
        }
    }
}
