/*
 * Keeps a lazily created singleton registry that maps each event type to a list of parameterless
 * handlers. Callers register with AddEvent, unregister with RemoveEvent and fire every handler of
 * a type with InvokeEventType.
 */
using System;
using System.Collections.Generic;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Utils;
using UnityEngine.UI;

public class EventManager 
{
    public enum EventType
    {
        //玩家总金额
        TotalMoney,
        //玩家名称
        PlayerName,
        Sign,
        BoxReward,
        OnlineReward,
        
        WXUserInfo,
        Coins,
        
        //审核状态 监听
        InAudit,

    }

    private static EventManager instance;

    public static EventManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EventManager();
            }
                
            return instance;
        }
    }

    private Dictionary<EventType, List<Action>> eventsDic = new Dictionary<EventType, List<Action>>();

    public void AddEvent(EventType eventType, Action handler)
    {
        if (!eventsDic.ContainsKey(eventType))
        {
            List<Action> actions=new List<Action>();
            actions.Add(handler);
            eventsDic.Add(eventType,actions);
        }
        else
        {
            // A handler that is already present is removed first, so it is stored once and moves
            // to the end of the call order.
            if (eventsDic[eventType].Contains(handler))
                eventsDic[eventType].Remove(handler);
            eventsDic[eventType].Add(handler);
        }
    }
    public void RemoveEvent(EventType eventType, Action handler)
    {
        if (!eventsDic.ContainsKey(eventType))
        {
            return;
        }
        // Removing an unknown type or handler does nothing.
        if (eventsDic[eventType].Contains(handler))
            eventsDic[eventType].Remove(handler);
    }

    public void InvokeEventType(EventType eventType)
    {
        // Firing a type that has no registered list does nothing.
        if (eventsDic.ContainsKey(eventType))
        {
            // A copy is walked, so a handler may add or remove one for the same event.
            foreach (var doEvent in eventsDic[eventType].ToArray())
            {
                // Handlers run in registration order, and an exception in one stops the rest.
                doEvent?.Invoke();
            }
        }
    }
}
