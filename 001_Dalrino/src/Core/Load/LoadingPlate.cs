using Dalrino.Contracts.UI;
using Dalrino.Core.FiniteElement.Structure;
using Dalrino.MatrixCalc;

namespace Dalrino.Core.Load;

/// <summary>
/// A roof plate: four corners (0→1 and 3→2 along the building, 0→3 across the slope), the
/// purlin positions across it (fractions of corner 0→3), the gantry lines along it (fractions of
/// the total length) and its loads. The loads are area loads (Pa) carried by a 1 m strip across
/// the slope (FeMember) resting on the purlins; each entry of AllForces is one generalized force:
/// (position along the length, strip load) pairs over the stretch of the length where it acts.
/// </summary>
public abstract class LoadingPlate
{
    protected LoadingPlate(Point[] corners, PlateInput plate, RoofingInput main, double mesh)
        : this(corners, GetPurlinPositions(plate), GetGantryPositions(main)) { }

    protected LoadingPlate(Point[] corners, double[] purlinPositions, double[] gantryPositions)
    {
        Corners = corners;
        PurlinsPositions = purlinPositions;
        GantriesPositions = gantryPositions;
        // Pitch of the corner 0→3 direction in the Y-Z plane: Theta in radians, Phi in degrees.
        var across = corners[3] - corners[0];
        double theta = Math.Atan2(across.Z, across.Y);
        RotationAngles = new Angles(theta, theta * 180.0 / Math.PI, 0);
    }

    public Point[] Corners { get; }
    public double[] PurlinsPositions { get; set; }
    public double[] GantriesPositions { get; }
    public Angles RotationAngles { get; }
    public FiniteElementMember FeMember { get; protected set; }
    public List<List<(double, Force)>> AllForces { get; } = [];

    public abstract void AddSnowLoad(SnowCharacteristics snowChar, SnowCoefficient snowCoef);
    public abstract void AddWindLoad(WindCharacteristics windChar, IWindCoefficient windCoef, double frictionCoef, WindInputQuarters windQuarters);

    /// <summary>
    /// Permanent area load (Pa of roof surface) acting down over the whole plate, in the load case
    /// of the own weight (Permanent, 0).
    /// </summary>
    public void AddPermanentLoad(double permanentLoad)
    {
        var force = new GlobalLinearForce(ForceKind.Permanent, 0, [
            (0, new ForceValue(0, 0, -permanentLoad, 0, 0, 0, 0)),
            (1, new ForceValue(0, 0, -permanentLoad, 0, 0, 0, 0))]);
        AllForces.Add([(0, force), (1, force)]);
    }

    /// <summary>The strip across the slope (corner 0 to 3), supported at the purlins (not meshed yet).</summary>
    protected FiniteElementMember CreateFiniteElementMember()
        => new(new LoadingPlateWidthMemberBuilder().Create(this, Corners[0].DistanceTo(Corners[3]), RotationAngles.Phi));

    /// <summary>
    /// For each purlin (PurlinsPositions order) and each load case, the line load on the purlin
    /// (global axes, N/m) at positions along the length: minus the reaction of the strip's support
    /// under each strip load, placed at the positions of its generalized force. Generalized forces
    /// of one load case follow each other along the length. The strip is already meshed by the
    /// plate's constructor (mesh is not read again).
    /// </summary>
    public List<Dictionary<(ForceKind, int), List<(double, ForceValue)>>> GetForcesOnPurlin(double mesh)
    {
        var result = PurlinsPositions.Select(_ => new Dictionary<(ForceKind, int), List<(double, ForceValue)>>()).ToList();
        var reactions = new Dictionary<Force, List<ForceValue>>(ReferenceEqualityComparer.Instance);
        foreach (var generalized in AllForces)
        {
            foreach (var (position, force) in generalized)
            {
                if (!reactions.TryGetValue(force, out var r))
                    reactions[force] = r = FeMember.GetSupportReactions([force]);
                for (int i = 0; i < result.Count; i++)
                {
                    if (!result[i].TryGetValue(force.Key, out var list))
                        result[i][force.Key] = list = [];
                    list.Add((position, -1.0 * r[i]));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Purlins evenly spaced on the gantry beam, which stops the left cantilever integration
    /// short of corner 0 and the right one short of corner 3: i-th at (CL + i·(S - CL - CR)/(n - 1)) / S.
    /// </summary>
    private static double[] GetPurlinPositions(PlateInput plate)
    {
        double s = plate.Slope, cl = plate.CantileverIntegrationSystemLeft, cr = plate.CantileverIntegrationSystemRight;
        int n = plate.NumberPurlin;
        double step = n > 1 ? (s - cl - cr) / (n - 1) : 0;
        return Enumerable.Range(0, n).Select(i => (cl + i * step) / s).ToArray();
    }

    /// <summary>Gantry line i at GetXPosition(i) / GetTotalLength(), one per span end.</summary>
    private static double[] GetGantryPositions(RoofingInput main)
    {
        double total = main.GetTotalLength();
        return Enumerable.Range(0, main.Spans.Count + 1).Select(i => main.GetXPosition(i) / total).ToArray();
    }
}
