/*
 * Stand-in for the framework's iOS plug-in, the native code that an iPhone build links in
 * (__Internal). It does no work of its own: each entry point hands its call to the phone stand-in
 * (NativeDevice in Device.cs), which prints it and answers through the callback that the app
 * registered. The helper pointer that the app keeps is the app's own handle.
 */
#include <stdio.h>
#include <string.h>

typedef void (*device_fn)(const char *call, void *helper, void *pointer, const char *text);
static device_fn device;

/* The phone stand-in registers itself when the library is loaded. */
void nativeDevice(device_fn d) { device = d; }

static void ask(const char *call, void *helper, const char *text) { device(call, helper, 0, text); }

static void join(char *out, size_t size, const char *a, const char *b, const char *c, const char *d)
{
    snprintf(out, size, "%s, %s, %s%s%s", a ? a : "", b ? b : "", c ? c : "", d ? ", " : "", d ? d : "");
}

void *initiateNativeCom(void *client) { ask("initiateNativeCom", client, ""); return client; }
void setNativeCallbacks(void *helper, void *callback) { device("setNativeCallbacks", helper, callback, ""); }

void *showDialog(void *helper, const char *title, const char *message, const char *buttonText)
{
    char text[1024];
    join(text, sizeof text, title, message, buttonText, 0);
    ask("showDialog", helper, text);
    return 0;
}

void *setHardwareId(void *helper) { ask("setHardwareId", helper, ""); return 0; }
void *clearBadgeIcon(void *helper) { ask("clearBadgeIcon", helper, ""); return 0; }
void *showStatusBar(void *helper, int status) { ask("showStatusBar", helper, status ? "true" : "false"); return 0; }

void *setStatusBarColor(void *helper, int type)
{
    char text[16];
    snprintf(text, sizeof text, "%d", type);
    ask("setStatusBarColor", helper, text);
    return 0;
}

void showSocialSharing(void *helper, const char *text, const char *url, const char *image, const char *subject)
{
    char all[2048];
    join(all, sizeof all, text, url, image, subject);
    ask("showSocialSharing", helper, all);
}
