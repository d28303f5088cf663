/*
 * Holds one subscriber as a target, method and parameter count, and invokes it by reflection.
 * Target is null for static methods, and any exception is logged instead of thrown.
 */
using UnityEngine;
using System.Reflection;
public struct Events
{
    //消息对函数的反射
    public MethodInfo info;
    public object Target;
    public int ParamCount;

    //消息主动执行
    public void Trigger(params object[] objList)
    {
        try
        {
            info.Invoke(Target, objList);
        }
        catch (System.Exception e)
        {
            DebugLogger.ShowLog(e.Message, LogLevel.Error);
        }
        
    }
}
