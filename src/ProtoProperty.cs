using System.Collections.Generic;
using MoonSharp.Interpreter;
using UnityEngine;

/// <summary>
/// A savable snapshot of a MoonSharp value. type is kept so the value can be rebuilt.
/// </summary>
public class ProtoProperty
{
	public ProtoProperty()
	{
	}

	public ProtoProperty(DynValue dv)
	{
		type = dv.Type;
		if (type == DataType.Table) //При таблице берем отдельно KeyValue
		{
			// записываем в value список "ключ значение"
			var list = new List<Tuple<ProtoProperty, ProtoProperty>>();
			// Tables become key/value pairs, converted recursively, so nested tables nest.
			foreach (var k in dv.Table.Keys)
				list.Add(new Tuple<ProtoProperty, ProtoProperty>(new ProtoProperty(k), new ProtoProperty(dv.Table.Get(k))));

			value = list;
		} else if (type == DataType.UserData)
		{
			var uvContext = dv.ToObject();
			// Only Context userdata is kept, as its model id. Other userdata leaves value null.
			if (uvContext is Context)
			{
				value = new ProtoContext(uvContext as Context);
			}
		}
		else
		{
			value = dv.ToObject();
		}
	}

	public object value; //Значение
	public DataType type; //Тип, нужен для десериализации
}
