namespace DaltaNix.WellKnownUriParser {
}
