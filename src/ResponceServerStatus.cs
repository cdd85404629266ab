/*
 * Carries a single server status flag, false unless set otherwise.
 */
using UnityEngine;

public class ResponceServerStatus
{
    public bool status = false;
}
