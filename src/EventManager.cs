/*
 * Keeps a global, string-keyed table of subscribers so that one broadcast reaches every handler
 * registered under that key. Delegates are not stored whole: each is split into its target object,
 * MethodInfo and parameter count, held in an Events record that Trigger later invokes by
 * reflection. A handler runs only when its recorded parameter count equals the number of arguments
 * passed. For example, an Action<bool> subscriber is reached by Trigger<bool> but not by the
 * argument-less Trigger. All of this state lives in one static dictionary, with no locking.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

//全局的消息系统，用于某一事件广播给众多对象执行
// 与FSMSystem不同，消息可能有多个接收者
public class EventManager
{
    // 消息及回调响应函数的影射表
    // key为消息ID (stateID)，value为响应的函数链表，
    private static Dictionary<string, List<Events>> FuncDict = new Dictionary<string, List<Events>>();

    public static void Add(string key, Action func)
    {
        Add(key, func.Target, func.Method, 0);
    }

    public static void Add<T1>(string key, Action<T1> func)
    {
        Add(key, func.Target, func.Method, 1);
    }

    public static void Add<T1,T2>(string key, Action<T1,T2> func)
    {
        Add(key, func.Target, func.Method, 2);
    }

    public static void Add<T1,T2,T3>(string key, Action<T1,T2,T3> func)
    {
        Add(key, func.Target, func.Method, 3);
    }

    public static void Add<T1, T2, T3,T4>(string key, Action<T1, T2, T3,T4> func)
    {
        Add(key, func.Target, func.Method,4);
    }

    //添加事件
    private static void Add(string key, object target, MethodInfo method, int paramNum)
    {
        List<Events> list = null;
        
        //如果之前没有该类型的响应，则字典中尚无该健值
        if (!FuncDict.TryGetValue(key, out list))
        {
            list = new List<Events>();
            FuncDict[key] = list;
        }

        //添加响应列表
        Events events;
        events.info = method;
        events.Target = target;
        events.ParamCount = paramNum;
        // Duplicates are not checked: adding the same handler twice stores two records, and both
        // run on every trigger.
        FuncDict[key].Add(events);
    }

    //移除响应
    public static void Remove(string key, Action func)
    {
        Remove(key, func.Target, func.Method, 0);
    }

    public static void Remove<T1>(string key, Action<T1> func)
    {
        Remove(key, func.Target, func.Method, 1);
    }

    public static void Remove<T1,T2>(string key, Action<T1,T2> func)
    {
        Remove(key, func.Target, func.Method, 2);
    }

    public static void Remove<T1,T2,T3>(string key, Action<T1,T2,T3> func)
    {
        Remove(key, func.Target, func.Method, 3);
    }

    public static void Remove<T1, T2, T3,T4>(string key, Action<T1, T2, T3,T4> func)
    {
        Remove(key, func.Target, func.Method, 4);
    }

    //移除事件
    private static void Remove(string key, object target, MethodInfo method, int paramNum)
    {
        List<Events> list = null;
        List<Events> removeList = new List<Events>();

       //如果之前有该消息的类型
        if (FuncDict.TryGetValue(key, out list))
        {
            foreach(var f in list)
            {
                //如果指向的对象、方法，方法参数个数以前，则添加到待移除队列中
                if (f.Target == target && f.info == method && paramNum == f.ParamCount)
                {
                    removeList.Add(f);
                }
            }

            //如果有待移除的函数，则清楚
            if (removeList.Count > 0)
            {

                //一次移除待移除队列中的消息
                foreach (var r in removeList)
                {
                    // List.Remove compares the struct field by field and drops the first equal
                    // entry. Because removeList holds one copy per match, every duplicate is
                    // removed. Removal waits until after the loop because changing the list inside
                    // a foreach over it would throw. An emptied list stays in the dictionary and
                    // is reused by the next Add.
                    list.Remove(r);
                }

                //清空待移除队列
                removeList.Clear();
            }
        }
    }

    //广播一条消息
    public static void Trigger(string key)
    {
        TriggerFinal(key);
    }

    public static void Trigger<T1>(string key, T1 t1)
    {
        TriggerFinal(key,t1);
    }

    public static void Trigger<T1,T2>(string key
        , T1 t1, T2 t2)
    {
        TriggerFinal(key, t1, t2);
    }

    public static void Trigger<T1, T2, T3>(string key, T1 t1, T2 t2, T3 t3)
    {
        TriggerFinal(key, t1, t2, t3);
    }

    public static void Trigger<T1,T2,T3,T4>(string key, T1 t1, T2 t2, T3 t3,T4 t4)
    {
        TriggerFinal(key, t1, t2, t3, t4);
    }

    //消息广播
    private static void TriggerFinal(string key, params object[] objlist)
    {
        List<Events> list = null;
        //如果该消息有对应的响应函数，则执行
        if (FuncDict.TryGetValue(key, out list))
        {
            // params packs the typed arguments into objlist, so a plain Trigger(key) gives an
            // empty array and a count of 0.
            int objNum = objlist.Length;
            // Handlers must not Add or Remove under the key being triggered, because changing a
            // List while it is enumerated throws InvalidOperationException.
            foreach(var f in list)
            {
                // Only the count is checked, not the types, so a mismatched argument type fails
                // inside Events.Trigger, where the exception is logged rather than thrown.
                if (f.ParamCount == objNum)
                {
                    f.Trigger(objlist);
                }
            }
        }
    }
}
