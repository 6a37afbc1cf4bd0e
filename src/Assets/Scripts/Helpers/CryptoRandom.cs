using System.Security.Cryptography;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Random numbers from the cryptographic generator; the upper bound is exclusive.
    /// </summary>
    public class CryptoRandom
    {
        public int Next(int maxValue)
        {
            return RandomNumberGenerator.GetInt32(maxValue);
        }

        public int Next(int minValue, int maxValue)
        {
            return RandomNumberGenerator.GetInt32(minValue, maxValue);
        }
    }
}
