/*
 * Card sort keys numbered from NEW = 0 in declared order.
 */
using UnityEngine;


public enum CardSortType
{
    //개별영웅정렬
    NEW = 0,
    GRADE,
    LEVEL,
    ATTACK,
    DEFENCE,
    HP,
    /// <summary>
    /// COUNT is 6, equal to the number of sort keys before it.
    /// </summary>
    COUNT,
};
