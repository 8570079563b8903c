/*
 * Converts a UI-side structure evaluation request into the core StructureEvaluationInput. Map
 * sends each section to a matching overload, passes the roofing object through by cast, and hands
 * the gantry collection to MapGantry. MapGantry expands that collection into one gantry per span
 * index, using the roofing's span count and plate heights.
 */
using Dalrino.Core.Evaluation;
using Dalrino.Core.Load;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.API.Services
{
    public static class InputMapper
    {
        public static StructureEvaluationInput Map(StructureEvaluationInputUI ui)
        {
            // The roofing is not copied field by field. The cast through object compiles whatever
            // the static types are, and it throws InvalidCastException at run time if the object
            // is not a RoofingInput.
            var currentRoofingInput = (RoofingInput)(object)ui.Roofing;

            return new StructureEvaluationInput
            {
                WindInput = Map(ui.WindInput),
                WindInputQuarters = Map(ui.WindInputQuarters, ui.WindInput.Azimuth),
                SnowInput = Map(ui.SnowInput),
                Roofing = currentRoofingInput,
                PermanentLoad = Map(ui.PermanentLoad),
                AllGantries = MapGantry(ui.GantryCollection, ui.Roofing.Spans.Count, currentRoofingInput)
            };
        }

        private static WindInputProject Map(WindInputProjectUI windInput)
            => new WindInputProject
            {
                area = windInput.area,
                orographyCoefficient = windInput.orographyCoefficient,
                seasonCoefficient = windInput.seasonCoefficient,
                directionCoefficient = windInput.directionCoefficient,
                probabilityCoefficient = windInput.probabilityCoefficient,
                heightZ = windInput.heightZ
            };


        private static WindInputQuarters Map(WindInputQuartersUI wind, double azimuth)
        {
            // Each direction is normalised into [0, 360), even for negative input. For azimuth -30
            // this gives right 330, left 150, side right 60 and side left 240.
            return new WindInputQuarters(
                Map(wind.QuarterRight, (azimuth % 360 + 360) % 360),
                Map(wind.QuarterLeft, ((azimuth + 180) % 360 + 360) % 360),
                Map(wind.QuarterSideRight, ((azimuth + 90) % 360 + 360) % 360),
                Map(wind.QuarterSideLeft, ((azimuth + 270) % 360 + 360) % 360)
            );
        }

        private static WindInputQuarter Map(WindInputQuarterUI quarter, double azimuth)
            => new WindInputQuarter(quarter.Rugosity, azimuth, quarter.Obstruction);

        private static SnowInput Map(SnowInputUI snow)
            => new SnowInput
            {
                area = snow.area,
                altitude = snow.altitude,
                IsProtectedFromWind = snow.IsProtectedFromWind
            };

        private static PermanentLoad Map(PermanentLoadUI load)
            => new PermanentLoad(load.Roofing, load.Security);

        private static GantryRegistry MapGantry(
            GantryCollectionUI gantryCollectionDTO,
            int spanCount,
            RoofingInput currentRoofingInput)
        {
            // Daily maintenance gantries are dropped before any span is assigned, so they can
            // never fill a span or act as the default.
            var gantries = gantryCollectionDTO.Gantries.Where(static gantry => gantry.GantryKind != GantryType.DailyMaintenance).ToList();
            // The first gantry with no span IDs becomes the fallback for spans that no gantry
            // claims.
            var defaultGantry = gantries.FirstOrDefault(static gantry => gantry.SpanIds.Count == 0);

            var gantryBySpanIndex = new Dictionary<int, IGantryInput>();
            foreach (var gantry in gantries)
            {
                foreach (var spanIndex in gantry.SpanIds)
                {
                    // TryAdd keeps the first gantry that lists a span, so later gantries that name
                    // the same index are ignored for it.
                    gantryBySpanIndex.TryAdd(spanIndex, gantry);
                }
            }

            // A plate height offset is applied only when there are at least two plates. It is the
            // reference height plus the added height; otherwise it is 0.
            double addedPlateHeight = currentRoofingInput.Plates.Count > 1
                ? currentRoofingInput.ReferenceHeight + currentRoofingInput.AddedHeight
                : 0;

            var gantryRegistry = new GantryRegistry
            {
                AllGantries = new List<IGantryInput>(spanCount + 1)
            };

            // Indices run from 0 to spanCount inclusive, so 3 spans produce 4 gantries.
            for (int spanIndex = 0; spanIndex <= spanCount; spanIndex++)
            {
                gantryBySpanIndex.TryGetValue(spanIndex, out var targetGantry);
                targetGantry ??= defaultGantry;

                // Each index gets its own clone, even when several indices share a source gantry.
                // With neither an assigned gantry nor a default, a bare DoubleCanpyGantryInput
                // holding only the index is used.
                gantryRegistry.AllGantries.Add(targetGantry is null
                    ? new DoubleCanpyGantryInput { SpanIndex = spanIndex }
                    : targetGantry.CloneForSpan(spanIndex, addedPlateHeight));
            }

            return gantryRegistry;
        }
    }
}
