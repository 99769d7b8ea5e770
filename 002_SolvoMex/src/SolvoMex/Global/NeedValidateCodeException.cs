using System;

namespace SolvoMex.Global
{
    /// <summary>
    /// Carries no data; the catcher must fetch any validation code itself.
    /// </summary>
    [Serializable]
    public class NeedValidateCodeException:Exception
    {
        public NeedValidateCodeException()
        {
        }
    }
}
