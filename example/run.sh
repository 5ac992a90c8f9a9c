#!/usr/bin/env bash
# Builds the example's DTO library and the generator, then runs the generator with its 17 arguments
# on copies of the example's application files in a scratch folder.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
out="${1:-$(mktemp -d)}"
dotnet build "$root/example/Dto/Exemple.Dto.csproj" -c Release -o "$out/dto" -v q -nologo
dotnet build "$root/src/Generateur.csproj" -c Release -o "$out/generateur" -v q -nologo
mkdir -p "$out/app" "$out/controllers" "$out/pages" "$out/services" "$out/tests"
cp "$root"/example/app/* "$out/app/"
dto="$out/dto/Exemple.Dto.dll"
dotnet "$out/generateur/Generateur.dll" "$dto" "$dto" "$root/templates" Exemple.Boutique.Dto Exemple.Boutique.Enum \
  "$out/controllers" "$out/pages" "$out/app/EdmConfig.cs" ignore "$out/services" "$out/tests" \
  "$out/app/RouteEnum.ts" "$out/app/ResourceDataProviderEnum.ts" "$out/app/RouteConfig.ts" \
  "$out/app/ServiceStartup.cs" "$out/app/Resources.resx" "$out/client/ClientDto.ts"
echo "Sortie : $out"
