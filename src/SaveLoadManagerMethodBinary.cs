/*
 * Saves and loads objects with BinaryFormatter through the ISaveLoadManagerMethod interface, and
 * closes the stream after each call. Load installs SaveDataBinder, which resolves only these
 * types: primitives, enums and a few core value types; arrays and generics built from allowed
 * types; and types declared in the game's or the save type's assembly. Any other type name makes
 * deserialization throw SerializationException. The stream is closed even when deserialization
 * fails.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class SaveLoadManagerMethodBinary : ISaveLoadManagerMethod
{
    public void Save(object objectToSave, FileStream saveFile)
    {
        new BinaryFormatter().Serialize(saveFile, objectToSave);
        saveFile.Close();
    }

    public object Load(Type objectType, FileStream saveFile)
    {
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        binaryFormatter.Binder = new SaveDataBinder(objectType);
        object obj;
        try
        {
            obj = binaryFormatter.Deserialize(saveFile);
        }
        finally
        {
            saveFile.Close();
        }
        return obj;
    }

    // 只允许存档数据所在程序集的类型和基础类型
    internal sealed class SaveDataBinder : SerializationBinder
    {
        private readonly Assembly gameAssembly = typeof(SaveLoadManagerMethodBinary).Assembly;
        private readonly Assembly dataAssembly;

        public SaveDataBinder(Type objectType)
        {
            // With a null objectType, only the game assembly and the built-in types are accepted.
            dataAssembly = objectType != null ? objectType.Assembly : gameAssembly;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // A name that cannot be resolved gives null and is rejected just like a disallowed
            // type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }

        private bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                // Arrays are judged by their element type, so int[][] comes down to int.
                return IsAllowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // Every type argument must pass; for example, List<int> passes because int is
                // primitive and List<> is in System.Collections.Generic.
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                    {
                        return false;
                    }
                }
                // Once the arguments pass, the generic definition decides: it is accepted here, or
                // it falls through to the assembly check.
                type = type.GetGenericTypeDefinition();
                if (type.Namespace == "System.Collections.Generic" || type == typeof(Nullable<>))
                {
                    return true;
                }
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
            {
                return true;
            }
            // Anything left over passes only if it is declared in the game assembly or in the save
            // type's assembly.
            return type.Assembly == gameAssembly || type.Assembly == dataAssembly;
        }
    }
}
