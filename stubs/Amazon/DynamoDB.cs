// Stands in for Amazon DynamoDB (Amazon.DynamoDBv2 object persistence): [DynamoDBTable] objects saved and loaded as files
// persistentDataPath/remote/dynamodb/<table>/<hash key>.json; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using UnityEngine;

namespace Amazon.DynamoDBv2
{
	public class AmazonDynamoDBClient
	{
		/// <summary>
		/// Credentials and region are ignored here; the real client signs its requests with the
		/// credentials and sends them to that region's endpoint.
		/// </summary>
		public AmazonDynamoDBClient(AWSCredentials credentials, RegionEndpoint region)
		{
		}
	}
}

namespace Amazon.DynamoDBv2.DocumentModel
{
	public abstract class DynamoDBEntry
	{
	}

	public class Primitive : DynamoDBEntry
	{
		public object Value { get; set; }
	}
}

namespace Amazon.DynamoDBv2.DataModel
{
	[AttributeUsage(AttributeTargets.Class)]
	public class DynamoDBTableAttribute : Attribute
	{
		public DynamoDBTableAttribute(string tableName) { TableName = tableName; }
		public string TableName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class DynamoDBPropertyAttribute : Attribute
	{
		public DynamoDBPropertyAttribute() { }
		public DynamoDBPropertyAttribute(Type converter) { Converter = converter; }
		public Type Converter { get; private set; }
	}

	public class DynamoDBHashKeyAttribute : DynamoDBPropertyAttribute
	{
	}

	public interface IPropertyConverter
	{
		DynamoDBEntry ToEntry(object value);
		object FromEntry(DynamoDBEntry entry);
	}

	public class AmazonDynamoDBResult<T>
	{
		public T Result { get; internal set; }
		public Exception Exception { get; internal set; }
	}

	public delegate void AmazonDynamoDBCallback<T>(AmazonDynamoDBResult<T> result);

	public class DynamoDBContext
	{
		public DynamoDBContext(AmazonDynamoDBClient client)
		{
		}

		public void LoadAsync<T>(object hashKey, AmazonDynamoDBCallback<T> callback)
		{
			Answer(callback, () =>
			{
				string path = PathOf(typeof(T), hashKey);
				if(!File.Exists(path))
					return default(T);
				var item = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
				T value = (T)Activator.CreateInstance(typeof(T), true);
				foreach(PropertyInfo p in Properties(typeof(T)))
				{
					string s;
					if(!item.TryGetValue(p.Name, out s))
						continue;
					IPropertyConverter c = Converter(p);
					p.SetValue(value, c != null ? c.FromEntry(new Primitive { Value = s }) : System.Convert.ChangeType(s, p.PropertyType, CultureInfo.InvariantCulture));
				}
				return value;
			});
		}

		public void SaveAsync<T>(T value, AmazonDynamoDBCallback<T> callback)
		{
			Answer(callback, () =>
			{
				var item = new Dictionary<string, string>();
				object key = null;
				foreach(PropertyInfo p in Properties(typeof(T)))
				{
					object v = p.GetValue(value);
					IPropertyConverter c = Converter(p);
					if(c != null)
						v = c.ToEntry(v) is Primitive e ? e.Value : null;
					if(v == null)
						continue;
					item[p.Name] = System.Convert.ToString(v, CultureInfo.InvariantCulture);
					if(p.IsDefined(typeof(DynamoDBHashKeyAttribute)))
						key = v;
				}
				if(key == null)
					throw new AmazonServiceException("The hash key of " + typeof(T).Name + " is not set");
				string path = PathOf(typeof(T), key);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, JsonSerializer.Serialize(item));
				return value;
			});
		}

		static void Answer<T>(AmazonDynamoDBCallback<T> callback, Func<T> work)
		{
			UnityMainThreadDispatcher.Post(() =>
			{
				var result = new AmazonDynamoDBResult<T>();
				try { result.Result = work(); }
				catch(Exception e) { result.Exception = e; }
				callback(result);
			});
		}

		static IEnumerable<PropertyInfo> Properties(Type t)
		{
			// Only properties marked with DynamoDBProperty or DynamoDBHashKey are stored and
			// loaded here; the real DynamoDBContext also maps unmarked public properties unless
			// they carry DynamoDBIgnore.
			return t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(DynamoDBPropertyAttribute)));
		}

		static IPropertyConverter Converter(PropertyInfo p)
		{
			Type c = p.GetCustomAttribute<DynamoDBPropertyAttribute>().Converter;
			return c == null ? null : (IPropertyConverter)Activator.CreateInstance(c);
		}

		static string PathOf(Type t, object hashKey)
		{
			string table = t.GetCustomAttribute<DynamoDBTableAttribute>(true).TableName;
			return Path.Combine(Application.persistentDataPath, "remote", "dynamodb", table, System.Convert.ToString(hashKey, CultureInfo.InvariantCulture) + ".json");
		}
	}
}
