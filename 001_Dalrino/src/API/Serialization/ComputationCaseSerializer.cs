/*
 * Converts the input form of a structural evaluation to and from indented JSON, either as a string
 * or as a file on disk. All four public entry points share one options object, whose custom
 * converters control how section pairs, wind quarters and the interface-typed roofing, gantry and
 * vertical bracing inputs are written and rebuilt. The gantry and bracing converters choose the
 * concrete class from a discriminator property in the JSON; the bracing converter writes that
 * property itself. Property names used by the converters come from StringPool, so the same
 * accessor must be used on the write and the read side.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalrino.Contracts.Load.Climatic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Resources;

namespace Dalrino.API.Serialization;

/// <summary>
/// Sérialisation/désérialisation JSON du formulaire d'entrée.
/// Sauvegarde et chargement des cas de calcul.
/// </summary>
public static class ComputationCaseSerializer
{
    /// <summary>
    /// Built once in the static initializer and reused by every call, so the converter list below
    /// applies equally to Save, Load, Serialize and Deserialize.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions = CreateOptions();

    public static void Save(StructureEvaluationInputUI input, string path)
    {
        // GetDirectoryName gives an empty string for a bare file name such as "case.json" and null
        // for a root path; both skip directory creation, and the file is then written relative to
        // the current directory or at the root.
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
            Directory.CreateDirectory(directory);
        // WriteAllText replaces any existing file at the path.
        File.WriteAllText(path, JsonSerializer.Serialize(input, jsonOptions));
    }

    /// <summary>
    /// A document holding only the JSON literal null deserializes to null and is replaced by a new
    /// default input; malformed JSON throws JsonException, and a missing file throws from
    /// ReadAllText.
    /// </summary>
    public static StructureEvaluationInputUI Load(string path)
        => JsonSerializer.Deserialize<StructureEvaluationInputUI>(File.ReadAllText(path), jsonOptions) ?? new StructureEvaluationInputUI();

    /// <summary>
    /// Same options as Save, so a string produced here can be passed to Deserialize or written to a
    /// file and read back with Load.
    /// </summary>
    public static string Serialize(StructureEvaluationInputUI input)
        => JsonSerializer.Serialize(input, jsonOptions);

    public static StructureEvaluationInputUI Deserialize(string json)
        => JsonSerializer.Deserialize<StructureEvaluationInputUI>(json, jsonOptions) ?? new StructureEvaluationInputUI();

    /// <summary>
    /// IncludeFields makes public fields take part as well as properties; names are written in
    /// camelCase but matched case-insensitively on read. JsonStringEnumConverter writes enums by
    /// name and by default also accepts their integer values.
    /// </summary>
    private static JsonSerializerOptions CreateOptions()
    {
        return new JsonSerializerOptions
        {
            WriteIndented = true,
            IncludeFields = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            Converters =
            {
                new JsonStringEnumConverter(),
                new MemberSectionInputConverter(),
                new WindInputQuarterConverter(),
                new RoofingInputConverter(),
                new GantryInputConverter(),
                new ContreventementVerticalConverter()
            }
        };
    }

    /// <summary>
    /// The converters read raw JsonElement values, which do not apply PropertyNameCaseInsensitive,
    /// so this lookup adds it: exact match first, then a case-insensitive scan where the first
    /// property in document order wins. An absent name throws JsonException carrying the name. The
    /// element must be an object, otherwise TryGetProperty throws InvalidOperationException.
    /// </summary>
    private static JsonElement GetProperty(JsonElement element, string name)
    {
        if (element.TryGetProperty(name, out JsonElement value)) return value;
        foreach (JsonProperty item in element.EnumerateObject())
            if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase)) return item.Value;
        throw new JsonException(StringPool.CachedString55() + name + StringPool.CachedString56());
    }

    /// <summary>
    /// Serializes the raw text of one property and deserializes it again with the same options, so
    /// converters registered above also apply to nested values.
    /// </summary>
    private static T GetValue<T>(JsonElement element, string name, JsonSerializerOptions options)
        => JsonSerializer.Deserialize<T>(GetProperty(element, name).GetRawText(), options);

    // ── Converters ────────────────────────────────────────────────────────────

    private sealed class MemberSectionInputConverter : JsonConverter<MemberSectionInput>
    {
        /// <summary>
        /// Buffers the whole object, then reads only the two named properties; any other properties
        /// are ignored, and a missing one throws through GetProperty.
        /// </summary>
        public override MemberSectionInput Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            JsonElement rootElement = document.RootElement;
            return new MemberSectionInput(
                GetValue<MaterialItem>(rootElement, StringPool.CachedString61(), options),
                GetValue<SectionItem>(rootElement, StringPool.CachedString62(), options));
        }

        /// <summary>
        /// Property names here are written literally and do not pass through the camelCase policy,
        /// so they match exactly what Read looks up.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, MemberSectionInput value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WritePropertyName(StringPool.CachedString61());
            JsonSerializer.Serialize(writer, value.Material, options);
            writer.WritePropertyName(StringPool.CachedString62());
            JsonSerializer.Serialize(writer, value.Section, options);
            writer.WriteEndObject();
        }
    }

    private sealed class WindInputQuarterConverter : JsonConverter<WindInputQuarterUI>
    {
        public override WindInputQuarterUI Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            JsonElement rootElement = document.RootElement;
            // GetInt32 throws if the value is not a number or does not fit in an int, for example
            // 1.5.
            int indexQuarter = GetProperty(rootElement, StringPool.CachedString63()).GetInt32();
            RugosityCategory rugosity = GetValue<RugosityCategory>(rootElement, StringPool.CachedString64(), options);
            double obstruction = GetProperty(rootElement, StringPool.CachedString65()).GetDouble();
            return new WindInputQuarterUI(indexQuarter, rugosity, obstruction);
        }

        public override void Write(Utf8JsonWriter writer, WindInputQuarterUI value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber(StringPool.CachedString63(), value.IndexQuarter);
            writer.WritePropertyName(StringPool.CachedString64());
            JsonSerializer.Serialize(writer, value.Rugosity, options);
            // Utf8JsonWriter refuses non-finite doubles, so an Obstruction of NaN or infinity
            // throws ArgumentException here.
            writer.WriteNumber(StringPool.CachedString65(), value.Obstruction);
            writer.WriteEndObject();
        }
    }

    private sealed class RoofingInputConverter : JsonConverter<IRoofingInput>
    {
        /// <summary>
        /// Every roofing input is read as the concrete RoofingInput. That type differs from
        /// IRoofingInput, so this converter is not chosen again and the call does not recurse.
        /// </summary>
        public override IRoofingInput Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => JsonSerializer.Deserialize<RoofingInput>(ref reader, options);

        /// <summary>
        /// The cast throws InvalidCastException for any IRoofingInput that is not a RoofingInput.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, IRoofingInput value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, (RoofingInput)value, options);
    }

    private sealed class GantryInputConverter : JsonConverter<IGantryInput>
    {
        public override IGantryInput Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            JsonElement rootElement = document.RootElement;
            // The discriminator is read first, then the whole object is deserialized again as the
            // chosen class, so that class also sees the discriminator property.
            JsonElement jsonElement = GetProperty(rootElement, StringPool.CachedString66());
            GantryType gantryType = JsonSerializer.Deserialize<GantryType>(jsonElement.GetRawText(), options);
            string rawText = rootElement.GetRawText();
            IGantryInput gantryInput = gantryType switch
            {
                GantryType.SimpleCanopy => JsonSerializer.Deserialize<SimpleCanopyGantryInput>(rawText, options),
                GantryType.DoubleCanopy => JsonSerializer.Deserialize<DoubleCanpyGantryInput>(rawText, options),
                GantryType.Building1 => JsonSerializer.Deserialize<Building1GantryInput>(rawText, options),
                GantryType.Building2S1 => JsonSerializer.Deserialize<Building2S1GantryInput>(rawText, options),
                GantryType.Butterfly => JsonSerializer.Deserialize<ButterflyCanopyGantryInput>(rawText, options),
                GantryType.PaleeCadre => JsonSerializer.Deserialize<PaleeCadreGantryInput>(rawText, options),
                _ => throw new JsonException(StringPool.CachedString67() + gantryType)
            };
            // Two alternative property names are tried in order and the first present wins; unlike
            // GetProperty, these lookups are case-sensitive.
            if (rootElement.TryGetProperty(StringPool.CachedString68(), out JsonElement membersElement) ||
                rootElement.TryGetProperty(StringPool.CachedString69(), out membersElement))
            {
                var dictionary = JsonSerializer.Deserialize<Dictionary<GantryMemberType, MemberSectionInput>>(
                    membersElement.GetRawText(), options);
                // Only a non-empty dictionary is passed to SetMembers, so an empty or null members
                // value leaves the members as the concrete deserialization set them.
                if (dictionary != null && dictionary.Count > 0)
                    gantryInput.SetMembers(dictionary);
            }
            return gantryInput;
        }

        /// <summary>
        /// Serializing with the runtime type selects that class's own contract rather than this
        /// IGantryInput converter, avoiding recursion.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, IGantryInput value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }

    private sealed class ContreventementVerticalConverter : JsonConverter<IContreventementVertical>
    {
        public override IContreventementVertical Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument document = JsonDocument.ParseValue(ref reader);
            JsonElement rootElement = document.RootElement;
            // GetString gives null for a JSON null, and null matches neither case, so it ends in
            // the exception arm.
            string text = GetProperty(rootElement, StringPool.CachedString70()).GetString();
            string rawText = rootElement.GetRawText();
            // The comparison is exact and case-sensitive; any value other than the two known
            // strings throws JsonException.
            return text switch
            {
                _ when text == StringPool.CachedString71() => JsonSerializer.Deserialize<ContreventementPaleeCadre>(rawText, options),
                _ when text == StringPool.CachedString72() => JsonSerializer.Deserialize<ContreventementCroix>(rawText, options),
                _ => throw new JsonException(StringPool.CachedString73() + text)
            };
        }

        /// <summary>
        /// Produces one flat object: the discriminator is written first, then the properties of the
        /// runtime type are copied in after it.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, IContreventementVertical value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString(StringPool.CachedString70(), value switch
            {
                ContreventementPaleeCadre => StringPool.CachedString71(),
                ContreventementCroix => StringPool.CachedString72(),
                _ => throw new JsonException(StringPool.CachedString74() + value.GetType().Name)
            });
            using JsonDocument document = JsonDocument.Parse(JsonSerializer.Serialize(value, value.GetType(), options));
            foreach (JsonProperty item in document.RootElement.EnumerateObject())
                item.WriteTo(writer);
            writer.WriteEndObject();
        }
    }
}
