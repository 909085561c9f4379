/*
 * Stand-in for the UKey vendor driver ReadKeyDll.dll (a USB device that cannot be had here).
 * It is not the vendor's driver: it exports the CardApi functions that the project calls, with
 * the meaning their callers give them, over keys kept in folders on disk, using OpenSSL.
 *
 * UKEY_DIR names the plugged-in keys: one folder, or several joined by ':'. Unset or empty: no key.
 * A key folder holds serial (text), pin (text), cert.der, key.pem, the tries left (retries, made
 * on the first wrong PIN) and one file per file id that the code writes.
 * Return values: nonzero is success where the callers test for 0.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <openssl/core_names.h>
#include <openssl/ec.h>
#include <openssl/evp.h>
#include <openssl/obj_mac.h>
#include <openssl/pem.h>
#include <openssl/rsa.h>
#include <openssl/x509.h>

#define MAX_RETRIES 6
#define MAX_KEYS 8

typedef struct {
    char dir[4096];
    int verified;
} Card;

static unsigned int last_error;
static char last_detail[512];

static int fail(unsigned int code, const char *detail)
{
    last_error = code;
    snprintf(last_detail, sizeof last_detail, "%s", detail);
    return 0;
}

/* Splits UKEY_DIR into existing folders; returns their count. */
static int key_dirs(char dirs[MAX_KEYS][4096])
{
    const char *env = getenv("UKEY_DIR");
    int count = 0;
    struct stat st;
    if (env == NULL)
        return 0;
    while (*env && count < MAX_KEYS) {
        const char *end = strchr(env, ':');
        size_t len = end ? (size_t)(end - env) : strlen(env);
        if (len > 0 && len < 4096) {
            memcpy(dirs[count], env, len);
            dirs[count][len] = '\0';
            if (stat(dirs[count], &st) == 0 && S_ISDIR(st.st_mode))
                count++;
        }
        env += len;
        if (*env == ':')
            env++;
    }
    return count;
}

static unsigned char *read_all(const char *dir, const char *name, long *len)
{
    char path[4400];
    FILE *f;
    unsigned char *buf;
    snprintf(path, sizeof path, "%s/%s", dir, name);
    f = fopen(path, "rb");
    if (f == NULL)
        return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    if (fread(buf, 1, *len, f) != (size_t)*len) {
        free(buf);
        buf = NULL;
    } else {
        buf[*len] = '\0';
    }
    fclose(f);
    return buf;
}

static int write_all(const char *dir, const char *name, const void *data, size_t len)
{
    char path[4400];
    FILE *f;
    int ok;
    snprintf(path, sizeof path, "%s/%s", dir, name);
    f = fopen(path, "wb");
    if (f == NULL)
        return 0;
    ok = fwrite(data, 1, len, f) == len;
    return fclose(f) == 0 && ok;
}

/* A text file's first line. */
static char *read_text(const char *dir, const char *name)
{
    long len;
    char *text = (char *)read_all(dir, name, &len);
    if (text != NULL)
        text[strcspn(text, "\r\n")] = '\0';
    return text;
}

static void key_name(const char *dir, char *name, size_t size)
{
    char *serial = read_text(dir, "serial");
    snprintf(name, size, "UKEY %s", serial ? serial : "");
    free(serial);
}

static EVP_PKEY *private_key(const Card *card)
{
    char path[4400];
    FILE *f;
    EVP_PKEY *key;
    snprintf(path, sizeof path, "%s/key.pem", card->dir);
    f = fopen(path, "r");
    if (f == NULL)
        return NULL;
    key = PEM_read_PrivateKey(f, NULL, NULL, NULL);
    fclose(f);
    return key;
}

unsigned int QueryLastError(void)
{
    return last_error;
}

/* Mono frees a returned string with free(). */
char *QueryLastErrorDetail(void)
{
    return strdup(last_detail);
}

int GetDllHmodule(void)
{
    char dirs[MAX_KEYS][4096];
    int count = key_dirs(dirs);
    return count == 1 ? 0 : count == 0 ? 4013 : 4012;
}

int ListHW(char *name)
{
    char dirs[MAX_KEYS][4096];
    int count = key_dirs(dirs);
    if (count > 0)
        key_name(dirs[0], name, 128);
    return count;
}

int ConnectDevAndBeginTransaction(const char *name, void **handle)
{
    char dirs[MAX_KEYS][4096];
    char found[128];
    int i, count = key_dirs(dirs);
    for (i = 0; i < count; i++) {
        key_name(dirs[i], found, sizeof found);
        if (name != NULL && strcmp(name, found) == 0) {
            Card *card = calloc(1, sizeof(Card));
            snprintf(card->dir, sizeof card->dir, "%s", dirs[i]);
            *handle = card;
            return 1;
        }
    }
    return fail(4013, "key not found");
}

int DisconnectDevAndRelease(void *handle)
{
    if (handle == NULL)
        return fail(4001, "no handle");
    free(handle);
    return 1;
}

int GetSerialID(void *handle, unsigned char *serialId)
{
    char *serial = handle ? read_text(((Card *)handle)->dir, "serial") : NULL;
    int len;
    if (serial == NULL)
        return fail(4002, "no serial");
    len = (int)strlen(serial);
    if (len > 64)
        len = 64;
    memcpy(serialId, serial, len);
    free(serial);
    return len;
}

int GetKeyContainerName(void *handle, char *containerName, unsigned int *len)
{
    char *serial = handle ? read_text(((Card *)handle)->dir, "serial") : NULL;
    if (serial == NULL)
        return fail(4002, "no serial");
    snprintf(containerName, *len, "%s", serial);
    *len = (unsigned int)strlen(containerName);
    free(serial);
    return 1;
}

/* Copies a file of the key into buffer, which holds *size bytes; *size becomes the file's size. */
static int copy_file(void *handle, const char *name, unsigned char *buffer, unsigned int *size)
{
    long len;
    unsigned char *content = handle ? read_all(((Card *)handle)->dir, name, &len) : NULL;
    int ok = content != NULL && len <= (long)*size;
    if (ok) {
        memcpy(buffer, content, len);
        *size = (unsigned int)len;
    }
    free(content);
    return ok;
}

int ReadCertFromUKey(void *handle, char *containerName, unsigned char *cert, unsigned int *certLen)
{
    return copy_file(handle, "cert.der", cert, certLen) ? 1 : fail(4003, "no certificate");
}

/* A wrong PIN counts the tries left down; none left locks the key. A right PIN resets them. */
int VerifyUserPincode(void *handle, const char *pin, unsigned int *retryNum)
{
    Card *card = handle;
    char *expected, *retries;
    int left, ok;
    char text[16];
    if (card == NULL)
        return fail(4001, "no handle");
    expected = read_text(card->dir, "pin");
    retries = read_text(card->dir, "retries");
    left = retries ? atoi(retries) : MAX_RETRIES;
    ok = expected != NULL && pin != NULL && left > 0 && strcmp(expected, pin) == 0;
    if (ok)
        left = MAX_RETRIES;
    else if (left > 0)
        left--;
    snprintf(text, sizeof text, "%d", left);
    write_all(card->dir, "retries", text, strlen(text));
    card->verified = ok;
    *retryNum = (unsigned int)left;
    free(expected);
    free(retries);
    return ok ? 1 : fail(4004, "wrong PIN");
}

int GetFileSizeFromUKey(void *handle, const char *fileName, unsigned int *dataLen)
{
    long len;
    unsigned char *data = handle ? read_all(((Card *)handle)->dir, fileName, &len) : NULL;
    if (data == NULL)
        return fail(4005, "no such file");
    *dataLen = (unsigned int)len;
    free(data);
    return 1;
}

int ReadFileFromUKey(void *handle, const char *fileName, unsigned char *data, unsigned int *dataLen)
{
    return copy_file(handle, fileName, data, dataLen) ? 1 : fail(4005, "no such file");
}

int WriteFileToUKey(void *handle, const char *fileName, const unsigned char *data, unsigned int dataLen)
{
    if (handle == NULL || !write_all(((Card *)handle)->dir, fileName, data, dataLen))
        return fail(4006, "write failed");
    return 1;
}

int DeleteFileFromUKey(void *handle, const char *fileName)
{
    char path[4400];
    if (handle == NULL)
        return fail(4001, "no handle");
    snprintf(path, sizeof path, "%s/%s", ((Card *)handle)->dir, fileName);
    if (remove(path) != 0)
        return fail(4005, "no such file");
    return 1;
}

/* PKCS#1 v1.5 signature of a SHA-1 hash (20 bytes), DigestInfo included. Needs the PIN. */
int ComputeRSASignature(void *handle, char *containerName, const unsigned char *hash, unsigned char *signature, unsigned int *sigLen)
{
    Card *card = handle;
    EVP_PKEY *key;
    EVP_PKEY_CTX *ctx;
    size_t len = *sigLen;
    int ok;
    if (card == NULL || !card->verified)
        return fail(4007, "PIN not verified");
    key = private_key(card);
    if (key == NULL)
        return fail(4008, "no private key");
    ctx = EVP_PKEY_CTX_new(key, NULL);
    ok = ctx != NULL && EVP_PKEY_sign_init(ctx) > 0
        && EVP_PKEY_CTX_set_rsa_padding(ctx, RSA_PKCS1_PADDING) > 0
        && EVP_PKEY_CTX_set_signature_md(ctx, EVP_sha1()) > 0
        && EVP_PKEY_sign(ctx, signature, &len, hash, 20) > 0;
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    if (!ok)
        return fail(4009, "signing failed");
    *sigLen = (unsigned int)len;
    return 1;
}

/* SM2 and SM3, with the default user ID. Signatures are the raw 64 bytes r||s. */
static const char SM2_ID[] = "1234567812345678";
static EVP_MD_CTX *sm3_stream;

static EVP_PKEY *certificate_key(const unsigned char *cert, int certLen)
{
    const unsigned char *p = cert;
    X509 *x509 = d2i_X509(NULL, &p, certLen);
    EVP_PKEY *key = x509 != NULL ? X509_get_pubkey(x509) : NULL;
    X509_free(x509);
    return key;
}

static int digest_number(EVP_MD_CTX *md, const BIGNUM *number)
{
    unsigned char buf[32];
    return BN_bn2binpad(number, buf, 32) == 32 && EVP_DigestUpdate(md, buf, 32);
}

/* Z = SM3(ENTL || ID || a || b || xG || yG || xA || yA) of the certificate's public key. */
static int compute_z(const unsigned char *cert, int certLen, unsigned char *z)
{
    unsigned char entl[2] = { 0, (sizeof SM2_ID - 1) * 8 };
    EVP_PKEY *key = certificate_key(cert, certLen);
    EC_GROUP *group = EC_GROUP_new_by_curve_name(NID_sm2);
    EVP_MD_CTX *md = EVP_MD_CTX_new();
    BIGNUM *p = BN_new(), *a = BN_new(), *b = BN_new(), *xG = BN_new(), *yG = BN_new(), *xA = NULL, *yA = NULL;
    int ok = key != NULL && group != NULL && md != NULL
        && EC_GROUP_get_curve(group, p, a, b, NULL)
        && EC_POINT_get_affine_coordinates(group, EC_GROUP_get0_generator(group), xG, yG, NULL)
        && EVP_PKEY_get_bn_param(key, OSSL_PKEY_PARAM_EC_PUB_X, &xA)
        && EVP_PKEY_get_bn_param(key, OSSL_PKEY_PARAM_EC_PUB_Y, &yA)
        && EVP_DigestInit_ex(md, EVP_sm3(), NULL)
        && EVP_DigestUpdate(md, entl, 2) && EVP_DigestUpdate(md, SM2_ID, sizeof SM2_ID - 1)
        && digest_number(md, a) && digest_number(md, b) && digest_number(md, xG) && digest_number(md, yG)
        && digest_number(md, xA) && digest_number(md, yA)
        && EVP_DigestFinal_ex(md, z, NULL);
    BN_free(p); BN_free(a); BN_free(b); BN_free(xG); BN_free(yG); BN_free(xA); BN_free(yA);
    EVP_MD_CTX_free(md);
    EC_GROUP_free(group);
    EVP_PKEY_free(key);
    return ok;
}

/* SM3(Z || data). */
static int sm3_with_z(const unsigned char *cert, int certLen, const unsigned char *data, int dataLen, unsigned char *hash)
{
    unsigned char z[32];
    EVP_MD_CTX *md = EVP_MD_CTX_new();
    int ok = md != NULL && compute_z(cert, certLen, z)
        && EVP_DigestInit_ex(md, EVP_sm3(), NULL) && EVP_DigestUpdate(md, z, 32)
        && EVP_DigestUpdate(md, data, dataLen) && EVP_DigestFinal_ex(md, hash, NULL);
    EVP_MD_CTX_free(md);
    return ok;
}

int ComputeSM3_Z(const unsigned char *cert, int certLen, unsigned char *hash)
{
    return compute_z(cert, certLen, hash) ? 1 : -1;
}

int ComputeSM3(const unsigned char *cert, int certLen, const unsigned char *data, int dataLen, unsigned char *hash)
{
    return sm3_with_z(cert, certLen, data, dataLen, hash) ? 1 : -1;
}

void SM3_Start(void)
{
    if (sm3_stream == NULL)
        sm3_stream = EVP_MD_CTX_new();
    EVP_DigestInit_ex(sm3_stream, EVP_sm3(), NULL);
}

void SM3_Update(const unsigned char *input, int length)
{
    EVP_DigestUpdate(sm3_stream, input, length);
}

void SM3_Finish(unsigned char *hash)
{
    EVP_DigestFinal_ex(sm3_stream, hash, NULL);
}

/* Signs a 32-byte digest with the key's SM2 private key. Needs the PIN. */
int ComputeSM2Signature(void *handle, char *containerName, const unsigned char *hash, unsigned char *signature, unsigned int *sigLen)
{
    Card *card = handle;
    EVP_PKEY *key;
    EVP_PKEY_CTX *ctx;
    ECDSA_SIG *sig = NULL;
    unsigned char der[128];
    const unsigned char *p = der;
    size_t derLen = sizeof der;
    int ok;
    if (card == NULL || !card->verified)
        return fail(4007, "PIN not verified");
    key = private_key(card);
    if (key == NULL || *sigLen < 64) {
        EVP_PKEY_free(key);
        return fail(4008, "no private key");
    }
    ctx = EVP_PKEY_CTX_new(key, NULL);
    ok = ctx != NULL && EVP_PKEY_is_a(key, "SM2") && EVP_PKEY_sign_init(ctx) > 0
        && EVP_PKEY_sign(ctx, der, &derLen, hash, 32) > 0
        && (sig = d2i_ECDSA_SIG(NULL, &p, (long)derLen)) != NULL
        && BN_bn2binpad(ECDSA_SIG_get0_r(sig), signature, 32) == 32
        && BN_bn2binpad(ECDSA_SIG_get0_s(sig), signature + 32, 32) == 32;
    ECDSA_SIG_free(sig);
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    if (!ok)
        return fail(4009, "signing failed");
    *sigLen = 64;
    return 1;
}

/* 1 when the signature on the digest is good. */
int VerifySM2SigWithSM3(const unsigned char *signature, const unsigned char *hash, const unsigned char *cert, int certLen)
{
    EVP_PKEY *key = certificate_key(cert, certLen);
    EVP_PKEY_CTX *ctx = key != NULL ? EVP_PKEY_CTX_new(key, NULL) : NULL;
    ECDSA_SIG *sig = ECDSA_SIG_new();
    unsigned char *der = NULL;
    int derLen = -1, ok;
    if (sig != NULL && ECDSA_SIG_set0(sig, BN_bin2bn(signature, 32, NULL), BN_bin2bn(signature + 32, 32, NULL)))
        derLen = i2d_ECDSA_SIG(sig, &der);
    ok = ctx != NULL && derLen > 0 && EVP_PKEY_is_a(key, "SM2") && EVP_PKEY_verify_init(ctx) > 0
        && EVP_PKEY_verify(ctx, der, derLen, hash, 32) == 1;
    OPENSSL_free(der);
    ECDSA_SIG_free(sig);
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    return ok ? 1 : 0;
}

/* 1 when the signature on SM3(Z || data) is good. */
int VerifySM2Signature(const unsigned char *signature, const unsigned char *data, int dataLen, const unsigned char *cert, int certLen)
{
    unsigned char hash[32];
    return sm3_with_z(cert, certLen, data, dataLen, hash) && VerifySM2SigWithSM3(signature, hash, cert, certLen);
}

/* No Haitai reader is attached. */
int Haitai_ListHW(char *name)
{
    return 0;
}

int Haitai_ConnectDevAndBeginTransaction(const char *name, void **handle)
{
    return fail(4101, "no Haitai reader");
}

int Haitai_DisconnectDevAndRelease(void *handle)
{
    return fail(4101, "no Haitai reader");
}

int Haitai_WriteFileToUKey(void *handle, unsigned int fileId, const unsigned char *data, unsigned int dataLen)
{
    return fail(4101, "no Haitai reader");
}

int Haitai_GetSerialID(void *handle, unsigned char *serialId)
{
    return fail(4101, "no Haitai reader");
}
