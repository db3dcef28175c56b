/*
 * Receives a contract function's output: Nethereum's FunctionOutput and Parameter attributes
 * decode each return value, by its 1-based order and Solidity type, into the matching property,
 * with the stats as a list of eight int8 values.
 */
using System.Collections.Generic;
using Nethereum.ABI.FunctionEncoding.Attributes;
using System.Numerics;

[FunctionOutput]
public class MonsterDataDTO
{
    [Parameter("int64", "birthTime", 1)]
    public BigInteger BirthTime { get; set; }
    [Parameter("int16", "generation", 2)]
    public int Generation { get; set; }
    [Parameter("int8[8]", "stats", 3)]
    public List<int> Stats { get; set; }
    [Parameter("int16", "mID", 4)]
    public int MID { get; set; }
    [Parameter("bool", "tradeable", 5)]
    public bool Tradeable { get; set; }
    [Parameter("int16", "uID", 6)]
    public int UID { get; set; }
}
