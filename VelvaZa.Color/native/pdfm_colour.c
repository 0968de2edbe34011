/* In-process colour functions of pdfm_mupdf that VelvaZa.Color calls (PdfmNative): ABI version,
 * ICC profile information, colour conversion and soft proof of separation planes. Colour
 * management goes through Little CMS 2. Status codes and layouts match PdfmNative.cs. */
#include <lcms2.h>
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define PDFM_ABI 5
#define OK 0
#define E_ARG (-1)
#define E_MEMORY (-7)
#define E_PROFILE (-9)

#if defined(_WIN32)
#define PDFM_API __declspec(dllexport)
#else
#define PDFM_API __attribute__((visibility("default")))
#endif

static int fail(char *err, int cap, int code, const char *message)
{
    if (err && cap > 0) snprintf(err, (size_t)cap, "%s", message);
    return code;
}

/* A profile from bytes, Lab (D50) when lab is set, or NULL. */
static cmsHPROFILE open_profile(const void *icc, int len, int lab)
{
    if (lab) return cmsCreateLab4Profile(NULL);
    if (!icc || len <= 0) return NULL;
    return cmsOpenProfileFromMem(icc, (cmsUInt32Number)len);
}

/* Float pixel format of a profile's data colour space. */
static cmsUInt32Number float_format(cmsHPROFILE profile)
{
    return cmsFormatterForColorspaceOfProfile(profile, 4, TRUE);
}

/* Ink spaces take 0..100 as floats in lcms; the API takes 0..1. */
static int ink_space(cmsHPROFILE profile)
{
    cmsColorSpaceSignature space = cmsGetColorSpace(profile);
    return space == cmsSigCmykData || space == cmsSigCmyData;
}

PDFM_API int pdfm_abi_version(void) { return PDFM_ABI; }

PDFM_API int pdfm_icc_info(const void *icc, int len, int *n, char *cls, char *desc, int descCap)
{
    if (!icc || len < 128 || !n) return E_ARG;
    cmsHPROFILE profile = cmsOpenProfileFromMem(icc, (cmsUInt32Number)len);
    if (!profile) return E_PROFILE;
    *n = (int)cmsChannelsOf(cmsGetColorSpace(profile));
    if (cls) {
        cmsProfileClassSignature c = cmsGetDeviceClass(profile);
        cls[0] = (char)(c >> 24); cls[1] = (char)(c >> 16); cls[2] = (char)(c >> 8); cls[3] = (char)c; cls[4] = 0;
    }
    if (desc && descCap > 0) {
        desc[0] = 0;
        cmsGetProfileInfoASCII(profile, cmsInfoDescription, "en", "US", desc, (cmsUInt32Number)descCap);
    }
    cmsCloseProfile(profile);
    return OK;
}

PDFM_API int pdfm_icc_convert(const void *srcIcc, int srcLen, int srcLab, const void *dstIcc, int dstLen, int dstLab,
    int intent, int bpc, const float *input, float *output, int n, char *err, int errCap)
{
    if (n < 0 || (n > 0 && (!input || !output)) || intent < 0 || intent > 3)
        return fail(err, errCap, E_ARG, "bad arguments");
    cmsHPROFILE src = open_profile(srcIcc, srcLen, srcLab), dst = open_profile(dstIcc, dstLen, dstLab);
    if (!src || !dst) {
        if (src) cmsCloseProfile(src);
        if (dst) cmsCloseProfile(dst);
        return fail(err, errCap, E_PROFILE, "invalid or missing ICC profile");
    }
    int inChannels = (int)cmsChannelsOf(cmsGetColorSpace(src)), outChannels = (int)cmsChannelsOf(cmsGetColorSpace(dst));
    int inScale = ink_space(src), outScale = ink_space(dst);
    cmsHTRANSFORM transform = cmsCreateTransform(src, float_format(src), dst, float_format(dst),
        (cmsUInt32Number)intent, bpc ? cmsFLAGS_BLACKPOINTCOMPENSATION : 0);
    cmsCloseProfile(src);
    cmsCloseProfile(dst);
    if (!transform) return fail(err, errCap, E_PROFILE, "no transform between these profiles");
    float *scaled = NULL;
    if (inScale && n > 0) {
        scaled = malloc(sizeof(float) * (size_t)n * (size_t)inChannels);
        if (!scaled) { cmsDeleteTransform(transform); return fail(err, errCap, E_MEMORY, "out of memory"); }
        for (long i = 0; i < (long)n * inChannels; i++) scaled[i] = input[i] * 100.0f;
    }
    if (n > 0) cmsDoTransform(transform, scaled ? scaled : input, output, (cmsUInt32Number)n);
    if (outScale)
        for (long i = 0; i < (long)n * outChannels; i++) output[i] /= 100.0f;
    free(scaled);
    cmsDeleteTransform(transform);
    return OK;
}

/* Composites process and spot planes into CMYK by their equivalents and visibility, then proofs
 * it through the output profile onto the monitor profile (sRGB when none) as BGRA rows. Each call
 * makes its own transform, so concurrent calls on row stripes are independent. */
PDFM_API int pdfm_proof_planes(uint8_t **planes, int nPlanes, const float *equivalents, const uint8_t *visible,
    int width, int height, int planeStride, const void *outputIcc, int outputIccLen, const void *monitorIcc,
    int monitorIccLen, int intent, int bpc, int paperWhite, uint8_t *dst, int dstStride, char *err, int errCap)
{
    if (!planes || nPlanes < 4 || !equivalents || !visible || width <= 0 || height < 0 || planeStride < width
        || !dst || dstStride < width * 4 || intent < 0 || intent > 3)
        return fail(err, errCap, E_ARG, "bad arguments");
    cmsHPROFILE output = open_profile(outputIcc, outputIccLen, 0);
    if (!output || cmsGetColorSpace(output) != cmsSigCmykData) {
        if (output) cmsCloseProfile(output);
        return fail(err, errCap, E_PROFILE, "output profile is not a CMYK ICC profile");
    }
    cmsHPROFILE monitor = monitorIcc && monitorIccLen > 0 ? open_profile(monitorIcc, monitorIccLen, 0) : cmsCreate_sRGBProfile();
    if (!monitor) { cmsCloseProfile(output); return fail(err, errCap, E_PROFILE, "invalid monitor profile"); }
    /* Paper white simulation shows the print condition's paper: absolute colorimetric. */
    cmsUInt32Number proofIntent = paperWhite ? INTENT_ABSOLUTE_COLORIMETRIC : (cmsUInt32Number)intent;
    cmsHTRANSFORM transform = cmsCreateTransform(output, TYPE_CMYK_8, monitor, TYPE_BGRA_8, proofIntent,
        (bpc && !paperWhite ? cmsFLAGS_BLACKPOINTCOMPENSATION : 0));
    cmsCloseProfile(output);
    cmsCloseProfile(monitor);
    if (!transform) return fail(err, errCap, E_PROFILE, "no proof transform");
    uint8_t *cmyk = malloc((size_t)width * 4);
    if (!cmyk) { cmsDeleteTransform(transform); return fail(err, errCap, E_MEMORY, "out of memory"); }
    for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
            /* Inks overprint multiplicatively: each adds its equivalent to what is left uncovered. */
            float left[4] = { 1, 1, 1, 1 };
            for (int p = 0; p < nPlanes; p++) {
                if (!visible[p]) continue;
                float tint = planes[p][(size_t)y * planeStride + x] / 255.0f;
                if (tint <= 0) continue;
                for (int c = 0; c < 4; c++) left[c] *= 1.0f - tint * equivalents[p * 4 + c];
            }
            for (int c = 0; c < 4; c++) {
                float v = (1.0f - left[c]) * 255.0f;
                cmyk[x * 4 + c] = (uint8_t)(v < 0 ? 0 : v > 255 ? 255 : lrintf(v));
            }
        }
        uint8_t *row = dst + (size_t)y * dstStride;
        cmsDoTransform(transform, cmyk, row, (cmsUInt32Number)width);
        for (int x = 0; x < width; x++) row[x * 4 + 3] = 255;
    }
    free(cmyk);
    cmsDeleteTransform(transform);
    return OK;
}
