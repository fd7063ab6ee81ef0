// Stand-in for the dorrovik namespace: src/ only imports it (using dorrovik;) and uses none of its members.
namespace dorrovik { public static class Dorrovik { } }
