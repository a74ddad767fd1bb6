/*
 * Stand-in for the barcode engine SD2.dll (SD_* calls of Studio's SwiftDecoder), which can't be had here:
 * a small working replacement holding only the calls AztecDecoder makes. It takes the 8-bit image that
 * AztecDecoder hands over (pointer, width, stride, height), reads Aztec codes with Debian's zxing-cpp, and
 * reports each code through the result callback, whose handler reads the code's length and bytes back.
 */
#define ZX_USE_UTF8 1
#include <ZXing/ReadBarcode.h>
#include <cstdint>
#include <cstring>
#include <map>
#include <vector>

namespace {

// property numbers as AztecDecoder passes them
const unsigned PROP_IMAGE_POINTER = 0x40004004, PROP_IMAGE_WIDTH = 0x40004005, PROP_IMAGE_STRIDE = 0x40004002,
               PROP_IMAGE_HEIGHT = 0x40004001, PROP_RESULT_CALLBACK = 0x40003001, PROP_RESULT_BY_CALLBACK = 0x40011201,
               PROP_RESULT_LENGTH = 0x40007004, PROP_RESULT_BYTES = 0x80007007;
// error numbers of SwiftDecoderError.ErrorList
const int ERR_INVALID_HANDLE = 1001, ERR_UNKNOWN_PROPERTY = 1003, ERR_IMAGE_PROPERTY_VALUE = 1009;
// one decoder at a time, whose handle is 1: AztecDecoder takes SD_Create's 1 as success and as the handle
const int HANDLE = 1;

typedef void (*ResultCallback)(int handle);

struct Decoder {
    const uint8_t* image = nullptr;
    int width = 0, stride = 0, height = 0;
    ResultCallback callback = nullptr;
    bool byCallback = false;
    std::vector<uint8_t> result;
};

std::map<int, Decoder> decoders;
int lastError = 0;

Decoder* find(int handle)
{
    auto it = decoders.find(handle);
    if (it == decoders.end()) {
        lastError = ERR_INVALID_HANDLE;
        return nullptr;
    }
    return &it->second;
}

}

extern "C" {

int SD_Create()
{
    lastError = 0;
    decoders[HANDLE] = Decoder();
    return HANDLE;
}

int SD_Set(int handle, unsigned property, intptr_t data)
{
    Decoder* d = find(handle);
    if (!d)
        return 0;
    switch (property) {
    case PROP_IMAGE_POINTER: d->image = reinterpret_cast<const uint8_t*>(data); break;
    case PROP_IMAGE_WIDTH: d->width = static_cast<int32_t>(data); break;
    case PROP_IMAGE_STRIDE: d->stride = static_cast<int32_t>(data); break;
    case PROP_IMAGE_HEIGHT: d->height = static_cast<int32_t>(data); break;
    case PROP_RESULT_CALLBACK: d->callback = reinterpret_cast<ResultCallback>(data); break;
    case PROP_RESULT_BY_CALLBACK: d->byCallback = static_cast<int32_t>(data) != 0; break;
    default: lastError = ERR_UNKNOWN_PROPERTY; return 0;
    }
    return 1;
}

int SD_Get(int handle, unsigned property, void* data)
{
    Decoder* d = find(handle);
    if (!d)
        return 0;
    if (property == PROP_RESULT_LENGTH)
        *static_cast<int32_t*>(data) = static_cast<int32_t>(d->result.size());
    else if (property == PROP_RESULT_BYTES)
        std::memcpy(data, d->result.data(), d->result.size());
    else {
        lastError = ERR_UNKNOWN_PROPERTY;
        return 0;
    }
    return 1;
}

int SD_Decode(int handle)
{
    Decoder* d = find(handle);
    if (!d)
        return 0;
    if (!d->image || d->width <= 0 || d->height <= 0) {
        lastError = ERR_IMAGE_PROPERTY_VALUE;
        return 0;
    }
    ZXing::ImageView view(d->image, d->width, d->height, ZXing::ImageFormat::Lum, d->stride > 0 ? d->stride : d->width);
    ZXing::DecodeHints hints;
    hints.setFormats(ZXing::BarcodeFormat::Aztec);
    hints.setTryHarder(true);
    int found = 0;
    for (const ZXing::Result& code : ZXing::ReadBarcodes(view, hints)) {
        if (!code.isValid())
            continue;
        d->result.assign(code.bytes().begin(), code.bytes().end());
        found++;
        if (d->byCallback && d->callback)
            d->callback(handle);
    }
    return found;
}

int SD_Destroy(int handle)
{
    return decoders.erase(handle) ? 1 : 0;
}

int SD_GetLastError()
{
    return lastError;
}

}
