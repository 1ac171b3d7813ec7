/*
 * Scene singleton that holds three BigMoney values; Start does nothing.
 */
using UnityEngine;

public class MoneyManager : Singleton<MoneyManager>
{
    public BigMoney a;
    public BigMoney b;
    public BigMoney c;

    private void Start()
    {
        
    }
}
