/*
 * Class with only an empty constructor and no members.
 */
using UnityEngine;
public class OrderInfo
{
    public OrderInfo()
    {
    }
}
