/*
 * Parameter type tags, with Invalid as zero and End placed one past the last real type.
 */
using System;

public enum eParamType
{
    Invalid = 0,

    Int,
    Int64,
    Float,
    String,
    Object,

    End,
}
