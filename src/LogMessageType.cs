/*
 * Three log message kinds with the explicit values zero, one and two.
 */
using UnityEngine;

public enum LogMessageType
{
    RX = 0x00,
    TX = 0x01,
    DC = 0x02,
}
