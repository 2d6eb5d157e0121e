// Stand-in for UnityEngine's JsonUtility, with the engine's serializer rules: public and [SerializeField] fields
// (not static, readonly or [NonSerialized]) of plain and [Serializable] types, arrays and List<T>; no properties
// or dictionaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class Rules : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var fields = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
							&& !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
							fields.Add(f);
					}
				}
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}

			static bool Serializable(Type t)
			{
				// Nested containers, such as a List of Lists or jagged arrays, pass this check;
				// Unity's serializer skips them.
				if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (typeof(IEnumerable).IsAssignableFrom(t) || t.IsAbstract) return false;
				return !typeof(Object).IsAssignableFrom(t) && (t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false));
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new Rules(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		/// <summary>
		/// An array or UnityEngine.Object subclass as T gets no check here, where Unity throws an
		/// ArgumentException.
		/// </summary>
		public static T FromJson<T>(string json)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(json, settings);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}
}
