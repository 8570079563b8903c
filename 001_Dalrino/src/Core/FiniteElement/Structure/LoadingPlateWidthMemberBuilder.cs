/*
 * Builds a member across the plate's width. It runs from the origin along the plate's Theta angle
 * in the Y–Z plane, uses S235 steel with an HEB 180 section, and has a support at every purlin
 * position. ComputeEndPoint is a separate helper that works in degrees.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Core.Load;

namespace Dalrino.Core.FiniteElement.Structure;

public class LoadingPlateWidthMemberBuilder
{
    public Member Create(LoadingPlate plate, double length, double angle)
    {
        Member member = new Member();
        MemberDirector membersFactory = new MemberDirector();
        var start = new Point(0, 0, 0);
        // Theta is used directly in radians here.
        var end = new Point(0, length * Math.Cos(plate.RotationAngles.Theta), length * Math.Sin(plate.RotationAngles.Theta));

        SteelMaterial material = SteelMaterial.GetByNameAndStandard("S235", "EN 1993-1-1", null);
        SteelSection section = SteelSection.GetByTypeAndName("HEB", "180");
        membersFactory.SetPointsDataLinear(member, start, end, section, material, true, true);
        membersFactory.SetCharacteristics(member, AllSupportWidthPurlin(plate.PurlinsPositions));

        return member;
    }



    public Point ComputeEndPoint(Point start, double length, double angle)
    {
        // angle is in degrees. The point moves in the X–Z plane and keeps start.Y. Example: length
        // 2, angle 0 → X increases by 2.
        double radians = angle * Math.PI / 180.0;
        
        double x = start.X + length * Math.Cos(radians);
        double y = start.Z + length * Math.Sin(radians);
        
        return new Point(x, start.Y, y);
    }

    public IEnumerable<Characteristic> AllSupportWidthPurlin(double[] positions)
    {
        DegreesOfFreedom d1 = new DegreesOfFreedom(false, false, false, true, true, true, false);
        DegreesOfFreedom d2 = new DegreesOfFreedom(false, false, false, true, false, true, false);
        // At least two positions are required. The first position gets d2, which differs from d1
        // only in the fifth flag; every later position gets d1.
        if (positions.Length < 2)
            throw new ArgumentException("The length of the array is less than 2.", nameof(positions));

        return positions.Select((value, index) => (Characteristic)new SupportChar(value, index == 0 ? d2 : d1)).ToList();
    }
}
