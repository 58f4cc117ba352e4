/*
 * Resolves URIs to objects. A URI whose first path segment is "Command" yields a cached command
 * instance with fields set from the query string; every other URI falls through to the base
 * lookup.
 */
using Google.ProtocolBuffers;
using jalriNor.Net.Protocol;
using System;
using System.Collections.Generic;
using Dev;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;
using Jalrinor.Res;
using Jalrinor.Events;
using Jalrinor.Commands;
using System.Reflection;
using Jalrinor.Unity;

public class ShooterUnityManager : AbsUnityManager<ShooterUnityManager>
{
    public const string DATA = "Data";
    public const string COMMAND = "Command";

    /// <summary>
    /// Holds one instance per type name, reused across calls, so query values set by one call
    /// persist into the next.
    /// </summary>
    public Dictionary<string, AbsCommand> commandDict = new Dictionary<string, AbsCommand>();

    public virtual T Get<T>(Uri uri) where T : class
    {
        if (uri != null)
        {
            string[] paths = GetPaths(uri);
            string top = paths[0];
            switch (top)
            {
                case COMMAND:
                    AbsCommand absCommand = GetCommand(paths[paths.Length - 1]);
                    string query = uri.Query;
                    if (!string.IsNullOrEmpty(query))
                    {
                        Type type = absCommand.GetType();
                        // Example: "?count=3&mode=fast" sets the field count to 3 and the field
                        // mode to "fast", each value converted to its field's type.
                        if (query.StartsWith("?")) query = query.Substring(1);
                        string[] querys = query.Split('&');
                        for (int i = 0; i < querys.Length; i++)
                        {
                            string[] keyValue = querys[i].Split('=');
                            SetValue(absCommand, type, keyValue[0], keyValue[1]);
                        }
                    }
                    return absCommand as T;
            }
        }
        return _Get<T>(uri);
    }

    private AbsCommand GetCommand(string name)
    {
        AbsCommand command = null;
        if (!commandDict.TryGetValue(name, out command))
        {
            // The last path segment is passed to Type.GetType, so it must be a type name that
            // method can resolve.
            command = (AbsCommand)Activator.CreateInstance(Type.GetType(name));
            commandDict[name] = command;
        }
        return command;
    }

    private void SetValue(AbsCommand command, Type type, string name, string value)
    {
        FieldInfo finfo = type.GetField(name);
        finfo.SetValue(command, Convert.ChangeType(value, finfo.FieldType));
    }
    
}
