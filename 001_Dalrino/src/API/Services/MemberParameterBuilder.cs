/*
 * Collects buckling, lateral-buckling, SLS and release settings for one member through chained
 * With* calls, then turns them into a MemberParameters. Create fixes the length used for every
 * interval conversion and for the SLS context, and the member itself is supplied only at Build,
 * which also adds hinge characteristics to it. The verification context is one instance held by
 * the builder, so each With* call edits it in place and Build passes that same object on.
 */
using Dalrino.Contracts.UI;
using Dalrino.Core.FiniteElement.Structure;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Core.Services;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core;

namespace Dalrino.API.Services
{
    /// <summary>
    /// Constructeur fluide pour créer un MemberParameters.
    /// Par défaut : aucun flambement, IsStabilisingForce = Neutral, LateralBucklingType = Default.
    /// </summary>
    internal sealed class MemberParameterBuilder
    {
        /// <summary>
        /// Length given to Create. It drives every interval conversion and the SLS context,
        /// independent of the member later passed to Build.
        /// </summary>
        private readonly double memberLength;
        private readonly SteelVerificationMemberContext context;
        /// <summary>
        /// Both SLS arrays stay null until set. Build creates an SLS context only when both are
        /// given, and otherwise passes null.
        /// </summary>
        private double[] slsBucklingPositions;
        private double[] slsSupportPositions;
        /// <summary>
        /// Four lists in the order y, z, torsion, warping. Because they start empty, Build adds no
        /// hinge unless WithReleases is called.
        /// </summary>
        private double[][] releases = [[], [], [], []];

        private MemberParameterBuilder(double length)
        {
            memberLength = length;
            // Unlike the purlin defaults, interaction instability starts as NotConcerned.
            context = new SteelVerificationMemberContext
            {
                BucklingY = new(),
                BucklingZ = new(),
                BucklingTorsion = new(),
                LateralBucklingUp = new(),
                LateralBucklingDown = new(),
                IsStabilisingForce = StabilisingForceType.Neutral,
                LateralBucklingType = LateralBucklingType.Default,
                interactionInstabilityType = InteractionInstabilitiesType.NotConcerned
            };
        }

        public static MemberParameterBuilder Create(double length) => new(length);

        /// <summary>
        /// Each buckling call reassigns the property, so a second call for the same axis replaces
        /// the earlier intervals rather than adding to them.
        /// </summary>
        public MemberParameterBuilder WithBucklingY(double[] positions) { context.BucklingY = GantryBuckling.BuildIntervals(positions, memberLength); return this; }
        public MemberParameterBuilder WithBucklingZ(double[] positions) { context.BucklingZ = GantryBuckling.BuildIntervals(positions, memberLength); return this; }
        public MemberParameterBuilder WithBucklingTorsion(double[] positions) { context.BucklingTorsion = GantryBuckling.BuildIntervals(positions, memberLength); return this; }
        public MemberParameterBuilder WithLateralBucklingUp(double[] positions) { context.LateralBucklingUp = GantryBuckling.BuildLateralIntervals(positions, memberLength); return this; }
        public MemberParameterBuilder WithLateralBucklingDown(double[] positions) { context.LateralBucklingDown = GantryBuckling.BuildLateralIntervals(positions, memberLength); return this; }

        public MemberParameterBuilder WithLateralBucklingType(LateralBucklingType type) { context.LateralBucklingType = type; return this; }
        public MemberParameterBuilder WithInteractionInstabilityType(InteractionInstabilitiesType type) { context.interactionInstabilityType = type; return this; }
        public MemberParameterBuilder WithVerificationProfileOverride(string profile) { context.VerificationProfileOverride = profile; return this; }

        public MemberParameterBuilder WithSlsBucklingPositions(double[] positions) { slsBucklingPositions = positions; return this; }
        public MemberParameterBuilder WithSlsSupportPositions(double[] positions) { slsSupportPositions = positions; return this; }

        /// <summary>
        /// Positions where the rotations about local y and z, the torsion and the warping are
        /// released; Build adds one HingeChar per position (Positive at 0, Negative at 1).
        /// </summary>
        public MemberParameterBuilder WithReleases(double[] yy, double[] zz, double[] tt, double[] v) { releases = [yy, zz, tt, v]; return this; }

        /// <summary>
        /// Calling Build again adds the same hinges to the member a second time, and the new result
        /// shares this builder's context instance.
        /// </summary>
        public MemberParameters Build(Member member, uint colorRgb = 0u)
        {
            var slsCtx = (slsBucklingPositions != null && slsSupportPositions != null)
                ? GantryBuckling.BuildBeamSlsContext(slsBucklingPositions, slsSupportPositions, memberLength, true)
                : null;
            // Positions from all four lists are merged and deduplicated by exact double equality,
            // then each list is tested for membership to set the four flags. For example, yy = [0]
            // and zz = [0, 1] give a hinge at 0 with flags (true, true, false, false) and
            // Positive, and a hinge at 1 with (false, true, false, false) and Negative; any
            // position below 0.5 counts as Positive.
            foreach (var p in releases.SelectMany(r => r).Distinct())
                new MemberDirector().AddCharacteristic(member, new HingeChar(
                    new IsHinged(releases[0].Contains(p), releases[1].Contains(p), releases[2].Contains(p), releases[3].Contains(p)),
                    p, p < 0.5 ? Direction.Positive : Direction.Negative));
            return new MemberParameters(member, context, slsCtx) { ColorRgb = colorRgb };
        }
    }
}
