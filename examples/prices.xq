for $b in //book return concat($b/title, '=', $b/@price * 2)
