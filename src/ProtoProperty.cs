using System.Collections.Generic;
using MoonSharp.Interpreter;
using UnityEngine;
using Newtonsoft.Json.Linq;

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

	/// <summary>
	/// Rebuilds the value the constructor captured. After a JSON load, tables and contexts arrive as
	/// JSON tokens and numbers as long or double, so those are converted back first. A context comes
	/// back as its ProtoContext, which the event later swaps for the live context.
	/// </summary>
	public DynValue ToDynValue(Script script)
	{
		if (type == DataType.Table)
		{
			var table = new Table(script);
			var list = value as List<Tuple<ProtoProperty, ProtoProperty>>
				?? JToken.FromObject(value).ToObject<List<Tuple<ProtoProperty, ProtoProperty>>>();
			foreach (var pair in list)
				table.Set(pair.First.ToDynValue(script), pair.Second.ToDynValue(script));
			return DynValue.NewTable(table);
		}
		if (type == DataType.UserData)
		{
			if (value == null)
				return DynValue.Nil;
			var context = value as ProtoContext ?? JToken.FromObject(value).ToObject<ProtoContext>();
			return UserData.Create(context);
		}
		return DynValue.FromObject(script, value);
	}

	public object value; //Значение
	public DataType type; //Тип, нужен для десериализации
}
