/*
 * Computes the properties of a steel I-section from its plate dimensions. Both public entry points
 * take b, h, tf, tw and a root radius r and pass them through the same chain of closed-form
 * helpers. Those helpers give the area, shear areas, second moments, torsion and warping
 * constants, and elastic and plastic moduli, which are then packed into a SteelSection. Some
 * helpers consume earlier results, so the order matters: the area must come before the z shear
 * area, Iz before the warping constant, and Iy and Iz before the elastic moduli.
 */
using System;

namespace Dalrino.Contracts.SectionParameter;

public class CustomIPEGeometry
{
    /// <summary>
    /// The generated name scales each listed dimension by 1000, and its first number is the clear
    /// web height h − 2·tf, not h. The radius r is passed twice to the SteelSection constructor,
    /// and both trailing arguments are zero.
    /// </summary>
    public SteelSection CreateFromDimensions(double h, double b, double tf, double tw, double r = 0)
    {
        var hWeb = h - 2 * tf;
        string name = $"IPE {hWeb * 1000}x{tw * 1000}x{b * 1000}x{tf * 1000}"; // IPE web height x web thickness x flange width x flange thickness

        // We need to calculate the inputs for SteelSection
        var area = GetArea(b, tf, tw, h, r);
        var shearYArea = GetShearYArea(b, tf, tw, r);
        var shearZArea = GetShearZArea(area, b, tf, tw, r);
        var inertiaY = GetInertiaY(b, h, tw, tf, r);
        var inertiaZ = GetInertiaZ(b, h, tw, tf, r);
        var inertiaT = GetInertiaT(b, h, tw, tf, r);
        var inertiaW = GetInertiaW(inertiaZ, h, tf);
        var inertiaModulusWelY = GetInertiaModulusWelY(inertiaY, h);
        var inertiaModulusWelZ = GetInertiaModulusWelZ(inertiaZ, b);
        var inertiaModulusWplY = GetInertiaModulusWplY(h, b, tf, tw, r);
        var inertiaModulusWplZ = GetInertiaModulusWplZ(h, b, tf, tw, r);

        return new SteelSection("IPE", name, h, b, tw, tf, r,
            r, area, shearYArea, shearZArea, inertiaY, inertiaZ,
            inertiaT, inertiaW, inertiaModulusWelY, inertiaModulusWelZ,
            inertiaModulusWplY, inertiaModulusWplZ, 0, 0);

    }

    /// <summary>
    /// Only the overall height changes, multiplied by 1 + ratio; flange width, both thicknesses and
    /// the radius are kept, so every property is recomputed for the taller shape. Example: H = 0.3
    /// and ratio = 0.1 give h = 0.33, and the name gains the suffix "  +0.1". A negative ratio
    /// shrinks the height.
    /// </summary>
    public SteelSection GetGeometry(SteelSection sectionToIncrease, double ratio)
    {

        var h = sectionToIncrease.H * (1 + ratio);
        var b = sectionToIncrease.B;
        var tf = sectionToIncrease.T_f;
        var tw = sectionToIncrease.T_w;
        var r = sectionToIncrease.R_1;
        var name = sectionToIncrease.Name + $"  +{ratio}";


        // We need to calculate the inputs for SteelSection
        var area = GetArea(b, tf, tw, h, r);
        var shearYArea = GetShearYArea(b, tf, tw, r);
        var shearZArea = GetShearZArea(area, b, tf, tw, r);
        var inertiaY = GetInertiaY(b, h, tw, tf, r);
        var inertiaZ = GetInertiaZ(b, h, tw, tf, r);
        var inertiaT = GetInertiaT(b, h, tw, tf, r);
        var inertiaW = GetInertiaW(inertiaZ, h, tf);
        var inertiaModulusWelY = GetInertiaModulusWelY(inertiaY, h);
        var inertiaModulusWelZ = GetInertiaModulusWelZ(inertiaZ, b);
        var inertiaModulusWplY = GetInertiaModulusWplY(h, b, tf, tw, r);
        var inertiaModulusWplZ = GetInertiaModulusWplZ(h, b, tf, tw, r);

        return new SteelSection(sectionToIncrease.ProfileType, name, h, b, tw, tf, r,
        r, area, shearYArea, shearZArea, inertiaY, inertiaZ,
        inertiaT, inertiaW, inertiaModulusWelY, inertiaModulusWelZ,
        inertiaModulusWplY, inertiaModulusWplZ, 0, 0);
    }


    /// <summary>
    /// Sums two full-width flanges, the web between them and the four root fillets, each fillet
    /// adding r²(4 − π)/4. Example with r = 0: b = 0.1, tf = 0.01, tw = 0.005, h = 0.2 gives 0.002
    /// + 0.0009 = 0.0029.
    /// </summary>
    public double GetArea(double b, double tf, double tw, double h, double radius)
    {
        return 2 * b * tf + tw * (h - 2 * tf) + (Math.Pow(radius, 2) * (4 - Math.PI));
    }
    public double GetShearYArea(double b, double tf, double tw, double radius)
    {
        return 2 * b * tf + tw * (tw + radius);
    }
    /// <summary>
    /// Starts from the full area, removes both flanges and adds back a strip tf·(tw + 2r), so it
    /// must receive the value GetArea returned for the same dimensions.
    /// </summary>
    public double GetShearZArea(double area, double b, double tf, double tw, double radius)
    {
        return area - 2 * b * tf + tf * (tw + 2 * radius);
    }

    /// <summary> Simplified method for ipe, on assume que la section est symétrique</summary>
    public double GetInertiaY(double b, double h, double tw, double tf, double radius)
    {
        // Takes the bending inertia of the full b × h rectangle and subtracts the two voids beside
        // the web, (b − tw)·(h − 2tf)³, before the fillet terms are added. The last term places
        // the fillet areas at a lever arm measured from mid-height. Example with r = 0: b = 0.1, h
        // = 0.2, tw = 0.005, tf = 0.01 gives (0.0008 − 0.00055404)/12 ≈ 2.05e-5.
        var outterInertia = b * Math.Pow(h, 3);
        var innerInertia = (b - tw) * Math.Pow(h - 2 * tf, 3);
        var radiusInertia = 4 * Math.Pow(radius, 4) * .0075451156415966;
        var roundAreaInertia = (4 - Math.PI) * Math.Pow(radius, 2) *
                               Math.Pow(h / 2 - tf - radius + 2 * radius / (3 * (4 - Math.PI)), 2);
        var result = (outterInertia - innerInertia) / 12 + radiusInertia + roundAreaInertia;
        return result;
    }
    /// <summary> Simplified method for ipe, on assume que la section est symétrique</summary>
    public double GetInertiaZ(double b, double h, double tw, double tf, double radius)
    {
        // Both flanges together contribute 2·tf·b³/12, written as tf·b³/6. The web term uses tw³
        // because the web bends about its thin side, and the fillet lever arm is measured from the
        // web centreline.
        var flangeInertia = tf * Math.Pow(b, 3) / 6;
        var webInertia = Math.Pow(tw, 3) * (h - 2 * tf) / 12;
        var radiusInertia = 4 * Math.Pow(radius, 4) * .0075451156415966;
        var roundAreaInertia = (4 - Math.PI) * Math.Pow(radius, 2) *
                               Math.Pow(tw / 2 + radius - 2 * radius / (3 * (4 - Math.PI)), 2);
        return flangeInertia + webInertia + radiusInertia + roundAreaInertia;
    }

    /// <summary> Simplified method for ipe, on assume que la section est symétrique</summary>
    public double GetInertiaT(double b, double h, double tw, double tf, double radius)
    {
        // Sums the two flange strips, the web strip (h − 2tf)·tw³/3 and a junction term for the
        // fillets. Because tf and b appear as divisors, both must be non-zero. A radius of r = 0
        // is accepted, since 2r + tf then equals tf.
        var flangeInertiaExt = b * Math.Pow(tf, 3) * 2f / 3f * (1 - .63 * tf / b * (1 - Math.Pow(tf, 4) / (12 * Math.Pow(b, 4))));
        var web = (h - 2 * tf) / 3 * Math.Pow(tw, 3);
        var radiusInertia = 2 * tw / tf * (0.1 * radius / tf + 0.15) *
                            Math.Pow((Math.Pow(tf + radius, 2) + tw * (radius + tw / 4)) / (2 * radius + tf), 4);
        return flangeInertiaExt + web + radiusInertia;
    }
    /// <summary>
    /// Scales Iz by the squared distance between flange mid-planes, h − tf, divided by four, so
    /// inertiaZ must come from GetInertiaZ for the same section.
    /// </summary>
    public double GetInertiaW(double inertiaZ, double h, double tf)
    {
        return 1 / 4.0 * inertiaZ * Math.Pow(h - tf, 2);
    }
    /// <summary>
    /// Divides Iy by the half-height h/2, the outer-fibre distance of a section that is symmetric
    /// about its y axis.
    /// </summary>
    public double GetInertiaModulusWelY(double inertiaY, double h)
    {
        return 2 * inertiaY / h;
    }
    /// <summary>
    /// Applies the same rule about z, using the half-width b/2 as the outer-fibre distance.
    /// </summary>
    public double GetInertiaModulusWelZ(double inertiaZ, double b)
    {
        return 2 * inertiaZ / b;
    }
    /// <summary>
    /// Adds the web taken over the full height, tw·h²/4, the flange parts beyond the web, tf·(b −
    /// tw)·(h − tf), and two fillet corrections. Example with r = 0 and the dimensions above:
    /// 0.00005 + 0.0001805 = 0.0002305.
    /// </summary>
    public double GetInertiaModulusWplY(double h, double b, double tf, double tw, double radius)
    {
        var centralPart = 1 / 4.0 * tw * Math.Pow(h, 2);
        var edge = tf * (b - tw) * (h - tf);
        var radiusPhi = (4 - Math.PI) / 2 * Math.Pow(radius, 2) *
                        (h - 2 * tf);
        var radiusCentral = 1.0 / 3 * Math.Pow(radius, 3) * (3 * Math.PI - 10);
        var result = centralPart + edge + radiusPhi + radiusCentral;
        return result;
    }
    /// <summary>
    /// The term tf·b²/2 covers both flanges and the web adds tw²·(h − 2tf)/4. The fillet terms add
    /// an area-times-arm part and subtract r³·2/3, so with r = 0 only the first two terms remain.
    /// </summary>
    public double GetInertiaModulusWplZ(double h, double b, double tf, double tw, double radius)
    {
        var flangeCentral = 1 / 2.0 * tf * Math.Pow(b, 2);
        var webCentral = 1 / 4.0 * Math.Pow(tw, 2) * (h - 2 * tf);
        var radiusPhi = (4 - Math.PI) * Math.Pow(radius, 2) * (tw / 2 + radius);
        var radiusCentral = Math.Pow(radius, 3) * (-2 / 3.0);
        var result = flangeCentral + webCentral + radiusPhi + radiusCentral;
        return result;
    }
}
