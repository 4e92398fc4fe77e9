/*
 * Crystal input control whose only state is the register value stored by SetStateByRegisterValue.
 */
using System;

namespace RenmeRel
{
    /// <summary>
    /// Crystal input
    /// </summary>
    public class XTal : ComponentControlBase
    {
        public void SetStateByRegisterValue(string RegVal)
        {
            RegisterValue = RegVal;
        }
    }
}
