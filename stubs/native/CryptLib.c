/* Stand-in for CryptLib.dll (Cryptogramer's #1 Encrypt / #2 Decrypt): a reversible cipher keyed by
 * the UTF-16 password, XOR with a xorshift32 keystream seeded by an FNV-1a hash of the password.
 * The output is as long as the input; dest NULL only reports the size. Returns 1 on success. */
#include <stddef.h>
#include <stdint.h>

static uint32_t seed_of(const uint16_t *password)
{
    uint32_t h = 2166136261u;
    for (; password && *password; password++)
        h = (h ^ *password) * 16777619u;
    return h ? h : 1;
}

static int xor_stream(uint8_t *dest, uint32_t *destCount, const uint8_t *source, uint32_t sourceCount,
                      const uint16_t *password)
{
    if (!destCount || (sourceCount && !source))
        return 0;
    *destCount = sourceCount;
    if (!dest)
        return 1;
    uint32_t s = seed_of(password);
    for (uint32_t i = 0; i < sourceCount; i++) {
        s ^= s << 13; s ^= s >> 17; s ^= s << 5;
        dest[i] = source[i] ^ (uint8_t)(s >> 24);
    }
    return 1;
}

int Encrypt(uint8_t *dest, uint32_t *destCount, const uint8_t *source, uint32_t sourceCount, const uint16_t *password)
{
    return xor_stream(dest, destCount, source, sourceCount, password);
}

int Decrypt(uint8_t *dest, uint32_t *destCount, const uint8_t *source, uint32_t sourceCount, const uint16_t *password)
{
    return xor_stream(dest, destCount, source, sourceCount, password);
}
