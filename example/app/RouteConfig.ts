import { RouteEnum } from '../enum/RouteEnum';

export const routes = [
];
