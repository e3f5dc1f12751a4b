/*
 * Holds named integer constants, each equal to the number in its name, from which EqualityUtils
 * draws its hash seed, multiplier and default phase modulus.
 */
namespace EqualityEx
{
    public static class Primes
    {
        public const int P_1087 = 1087;
        public const int P_2423 = 2423;
        public const int P_6451 = 6451;
        public const int P_17191 = 17191;
        public const int P_25097 = 25097;
        public const int P_48247 = 48247;
        public const int P_68909 = 68909;
        public const int P_83987 = 83987;
        public const int P_356219 = 356219;
        public const int P_919223 = 919223;
        public const int P_1276777 = 1276777;
        public const int P_2492003 = 2492003;
    }
}
