using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.LookAndFeel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form.Controls;

/// <summary>
/// <para>SvgFactory is a specialized class designed to efficiently handle and render SVG images within a DevExpress XtraForm application. This class enhances performance by caching rendered SVG images, ensuring that frequently used icons load instantaneously and reducing the need for repeated rendering. Its primary use case is to seamlessly integrate and dynamically display high-quality vector graphics in forms while maintaining optimal performance. As a static class, SvgFactory synchronizes access to its cache and avoids repeated resource-intensive rendering of SVG files, helping to significantly reduce CPU load and memory usage during graphical processing tasks.</para>
/// <para>Example of use on a Form:</para>
/// <code>
/// _iconReload = SvgFactory.GetImage(ResourceImageHelper.CreateImageFromResources(R.ViewImage_ReloadActual, typeof(MainForm).Assembly), new System.Drawing.Size(16, 16), null);
/// </code>
/// </summary>
public static class SvgFactory
{
    /// <summary>
    /// Read outside the lock. A change affects only images rendered afterwards, because cached
    /// images are never re-rendered.
    /// </summary>
    private static bool s_useHighSpeedRendering;
    private static readonly object s_syncRoot = new object();
    /// <summary>
    /// Entries are never removed or disposed. Every returned Image is shared with later callers, so
    /// callers must not dispose it.
    /// </summary>
    private static readonly Dictionary<string, Image> s_cache = new Dictionary<string, Image>();

    /// <summary>
    /// <para>Gets and sets a value indicating whether high-speed rendering is enabled for SVG images.</para>
    /// </summary>
    /// <value>True, if high-speed rendering is enabled; false otherwise.</value>
    public static bool UseHighSpeedRendering
    {
        get { return s_useHighSpeedRendering; }
        set { s_useHighSpeedRendering = value; }
    }

    /// <summary>
    /// <para>Provides access to the image based on its name within a specific .Net resources and size.</para>
    /// </summary>
    /// <param name="resourceName">Name of an image within .Net resource.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <param name="parentControl">Parent Control this will be rendered on.</param>
    /// <returns>An instance of the <see cref="Image"/> class.</returns>
    public static Image GetImage(string resourceName, Size size, Control parentControl)
    {
        Image image = null;

        // Without a parent control there is no DPI correction and no assembly to read from, so
        // null is returned.
        if (parentControl != null)
        {
            float dpiCorrection = ControlHelper.GetDpiCorrection(parentControl);
            Type parentViewType = parentControl.GetType();
            image = GetImage(resourceName, size, parentViewType, dpiCorrection);
        }

        return image;
    }

    /// <summary>
    /// <para>Provides access to the image based on its name within a specific .Net resources and size.</para>
    /// </summary>
    /// <param name="resourceName">Name of an image within .Net resource.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <param name="parentViewType">Type of the parent view.</param>
    /// <param name="dpiFactor">A factor based on the scaling system of Windows.</param>
    /// <returns>An instance of the <see cref="Image"/> class.</returns>
    public static Image GetImage(string resourceName, Size size, Type parentViewType, double dpiFactor = 1.0)
    {
        Image image = null;

        // Lookup, rendering and insertion run under one lock, so a key is rendered once even when
        // two threads ask for it. Other callers wait while it renders.
        lock (s_syncRoot)
        {
            // The key holds name, size, dpi factor and the assembly of the view type.
            string key = BuildKey(resourceName, size);
            if (key != null)
            {
                key += "|" + dpiFactor.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "|" + parentViewType?.Assembly.FullName;
            }

            // An empty name or a default size gives no key, so nothing is rendered and null is
            // returned.
            if (!string.IsNullOrEmpty(key))
            {
                if (s_cache.TryGetValue(key, out var cachedImage))
                {
                    image = cachedImage;
                }
                else
                {
                    image = GenerateImage(resourceName, size, parentViewType, dpiFactor);

                    // Missing or non-SVG resources give null and are not cached, so they are
                    // looked up again on every call.
                    if (image != null)
                    {
                        s_cache.Add(key, image);
                    }
                }
            }
        }

        return image;
    }

    /// <summary>
    /// <para>Converts the <see cref="SvgImage"/> instance to an <see cref="Image"/> class instance.</para>
    /// </summary>
    /// <param name="svg">The <see cref="SvgImage"/> instance.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <param name="parentControl">Parent control this will be rendered on.</param>
    /// <returns>An instance of the <see cref="Image"/> class.</returns>
    public static Image GetImage(SvgImage svg, Size size, Control parentControl)
    {
        // Correct rendering BlackOut on High-DPI screens
        float scaleFactor = 1f;

        // Without a parent the image is rendered at factor 1. This overload never uses the cache.
        if (parentControl != null)
        {
            scaleFactor = ControlHelper.GetDpiCorrection(parentControl);
        }

        return RenderSvgOnSize(svg, size, scaleFactor);
    }

    /// <summary>
    /// Initiate the resource manager with its parent.
    /// </summary>
    /// <param name="parentViewType">The type information.</param>
    /// <returns>Configured resources manager.</returns>
    private static ResourceManager InitResourceManager(Type parentViewType)
    {
        Assembly assembly = Assembly.GetAssembly(parentViewType);

        // Resources are looked up under "<assembly name>.Properties.Resources" in the assembly
        // that defines the view type. A new manager is built on each cache miss.
        return new ResourceManager(assembly.GetName().Name + ".Properties.Resources", assembly);
    }

    /// <summary>
    /// Build cache unique key
    /// </summary>
    /// <param name="resourceName">Name of an image within .Net resource.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <returns></returns>
    private static string BuildKey(string resourceName, Size size)
    {
        string key = null;

        if (!string.IsNullOrEmpty(resourceName))
        {
            if (size != default(Size))
            {
                string width = size.Width.ToString();
                string height = size.Height.ToString();

                // Height comes before width: "Reload" at 16 wide and 24 high gives "Reload24:16".
                key = resourceName + height + ":" + width;
            }
        }

        return key;
    }

    /// <summary>
    /// Generate image based on its parents resources and display size.
    /// </summary>
    /// <param name="resourceName">Name of an image within .Net resource.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <param name="parentViewType">Type of the parent view.</param>
    /// <param name="dpiFactor">A factor based on the scaling system of Windows.</param>
    /// <returns>Generate <see cref="Image"/></returns>
    private static Image GenerateImage(string resourceName, Size size, Type parentViewType, double dpiFactor)
    {
        Image image = null;

        ResourceManager rm = InitResourceManager(parentViewType);

        if (rm != null)
        {
            // The "as" cast turns a missing or non-SVG resource into null.
            image = RenderSvgOnSize(rm.GetObject(resourceName) as SvgImage, size, dpiFactor);
        }

        return image;
    }

    /// <summary>
    /// Just how to render svg on size
    /// </summary>
    /// <param name="svg">The <see cref="SvgImage"/> instance.</param>
    /// <param name="size">Size of an image in pixels.</param>
    /// <param name="dpiFactor">A factor based on the scaling system of Windows.</param>
    /// <returns>An instance of the <see cref="Image"/> class.</returns>
    private static Image RenderSvgOnSize(SvgImage svg, Size size, double dpiFactor)
    {
        Image image = null;

        if (svg is not null)
        {
            double widthRatio = size.Width / svg.Width;
            double heightRatio = size.Height / svg.Height;
            // Fits the image inside the target box and keeps its aspect ratio. A 32x24 SVG in
            // 16x16 gives min(0.5, 0.667) = 0.5, and a dpi factor of 1.5 makes it 0.75.
            double scaleFactor = Math.Min(widthRatio, heightRatio);

            // Render image
            scaleFactor *= dpiFactor;
            // Colours come from the current default skin palette in the normal state and are baked
            // into the cached image.
            image = svg.Render(SvgPaletteHelper.GetSvgPalette(UserLookAndFeel.Default, ObjectState.Normal), scaleFactor, UseHighSpeedRendering ? DefaultBoolean.True : DefaultBoolean.Default, DefaultBoolean.Default);
        }

        return image;
    }
}
