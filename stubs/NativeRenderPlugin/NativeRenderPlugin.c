/* Stand-in for the native render plugin NativeRenderPlugin_OFFICIAL that src/ValroLin/Services/TextureSetter.cs
   imports. It uploads nothing: SetTextureFromUnity keeps its arguments, the render event does nothing. */
static void *texture_ptr;
static const unsigned char *image_bytes;
static int image_w, image_h;

void SetTextureFromUnity(void *texture, const unsigned char *img, int w, int h)
{
    texture_ptr = texture; image_bytes = img; image_w = w; image_h = h;
}

static void OnRenderEvent(int eventID) { (void)eventID; }

void *GetRenderEventFunc(void) { return (void *)OnRenderEvent; }
