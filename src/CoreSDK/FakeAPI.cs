/*
 * Declares an empty internal class in the CoreSDK namespace.
 */
using UnityEngine;

namespace CoreSDK
{
    class FakeAPI
    {
    }
}
