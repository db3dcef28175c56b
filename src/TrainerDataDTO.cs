/*
 * Nethereum output type for a trainer record. The int64 birth time is decoded into BigInteger, the
 * int16 area into int, and the owner address into a string.
 */
using System.Numerics;
using UnityEngine;
using Nethereum.ABI.FunctionEncoding.Attributes;

[FunctionOutput]
public class TrainerDataDTO
{

    [Parameter("int64", "birthTime", 1)]
    public BigInteger BirthTime { get; set; }
    [Parameter("string", "username", 2)]
    public string Username { get; set; }
    [Parameter("int16", "currArea", 3)]
    public int CurrArea { get; set; }
    [Parameter("address", "owner", 4)]
    public string Owner { get; set; }
}
