namespace HelpLib {
}
